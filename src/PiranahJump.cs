/*
 * Ends the run when a Player-tagged collider enters this trigger. It shows the piranhas and
 * bubbles, sets FollowTarget.Stop and hands the frog to PlayerController.Eated.
 */
using UnityEngine;

public class PiranahJump : MonoBehaviour
{
    public GameObject PiranaGroupe;
    public GameObject BubblesFx;
    public bool GameOver;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player" && !GameOver)
        {
            GameOver = true;
            PiranaGroupe.SetActive(true);
            BubblesFx.SetActive(true);
            FollowTarget.Stop = true;

            Transform frog = other.transform.parent;
            // The frog is the parent of the collider that entered; parenting it here makes it move
            // with this object, and its colliders are then switched off.
            frog.parent = transform;
            foreach (Collider c in frog.GetComponentsInChildren<Collider>())
            {
                c.enabled = false;
            }
            frog.GetComponent<PlayerController>().Eated();
        }
    }
}
