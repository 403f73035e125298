using UnityEngine;

public class WaterController : MonoBehaviour
{

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    void OnTriggerEnter(Collider other)
    {
        // Only the object tagged "PlayerMain" carries PlayerController directly; other colliders
        // are ignored.
        if(other.gameObject.tag == "PlayerMain")
        {
            other.gameObject.GetComponent<PlayerController>().Die();
        }
    }
}
