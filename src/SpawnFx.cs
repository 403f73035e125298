/*
 * Spawns and plays a copy of the Fx particle prefab at the frog's position each time Space is
 * pressed.
 */
using UnityEngine;

public class SpawnFx : MonoBehaviour
{
    public GameObject Fx, Frog;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            GameObject go = Instantiate(Fx, Frog.transform.position, Fx.transform.rotation);
            go.GetComponent<ParticleSystem>().Play();
        }
    }
}
