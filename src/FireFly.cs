using UnityEngine;

public class FireFly : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    /// <summary>
    /// The collider tagged "Player" sits on a child of the PlayerController object, hence the
    /// parent lookups. Collecting plays the sound, adds time and hides the firefly.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            other.transform.parent.GetComponent<PlayerController>().PlayAudio(other.transform.parent.GetComponent<PlayerController>().collectClip);
            GameManager.Instance.AddTime();
            gameObject.SetActive(false);
        }
    }
}
