/*
 * Each physics step while this object is behind the player and the front environment segment
 * reports another number, one segment is recycled, until the front segment reports myNum.
 */
using UnityEngine;

public class EnvDetect : MonoBehaviour
{
    public int myNum;
    // Use this for initialization
    void Start ()
    {
    }

    void FixedUpdate()
    { 
        if (transform.position.z < PlayerController.Instance.transform.position.z && EnviromentController.Instance.GetCurrentEnvNum() != myNum)
        {
            EnviromentController.Instance.SetEnvPosition();
        }
    }

    private void OnTriggerEnter(Collider other)
    {

    }
}
