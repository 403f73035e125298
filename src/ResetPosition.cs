using UnityEngine;

public class ResetPosition : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        // Once behind the camera on z, the section is turned off with its piranha group and
        // bubbles. Nothing here turns it back on.
        if (transform.position.z < Camera.main.transform.position.z)
        {
            gameObject.SetActive(false);
            transform.GetComponentInChildren <PiranahJump>(true).PiranaGroupe.SetActive(false);
            transform.GetComponentInChildren <PiranahJump>(true).BubblesFx.SetActive(false);
        }

    }
}
