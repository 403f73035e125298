/*
 * Controls one jump platform. Landing on it reparents the player's rig so the player rides along.
 * If this platform is the player's current target, the player is given the next platform and the
 * jump count goes up. SetType picks the visual variant and the behaviour: bobbing animation,
 * side-to-side sliding, or falling a short time after being touched.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LandingScript : MonoBehaviour
{
    public int mynum;
    PlatformType typeIndex;
    public PlatformType myType;
    public float FallTime;
    public float time;
    public bool leftRight=false;
    private float goTo = -9f;

    // Use this for initialization
    void Start ()
    {
    }
     /// <summary>
     /// Once the platform passes x = ±7 its goal flips to the opposite ±9. A new DOLocalMoveX tween
     /// toward the goal is started every frame while sliding is enabled.
     /// </summary>
     void Update()
    {
        if (leftRight)
        {
            if (transform.localPosition.x < -7f)
            {
                goTo = 9f;
            }
            else if (transform.localPosition.x > 7f)
            {
                goTo = -9f;
            }

            transform.DOLocalMoveX(goTo, time);
        }
    }
     void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            // Parenting the rig to the platform makes the player follow moving platforms.
            // OnTriggerExit hands the rig back to the platform's grandparent.
            other.transform.parent.parent = transform;
            // The landing counts only outside the shop, and only when this platform's mynum
            // matches that of the platform owning the player's current target transform.
            if (GameManager.Instance.gameState != GameState.Shop && mynum == other.transform.GetComponentInParent<PlayerController>().tar.parent.parent.GetComponent<LandingScript>().mynum)
            {
                other.transform.parent.GetComponent<PlayerController>().EmitJump();
                other.transform.parent.GetComponent<PlayerController>().tar = PlatformsManager.Instance.GetNextPlatform();
                other.transform.parent.GetComponent<PlayerController>().GoIdle();
                other.transform.parent.GetComponent<PlayerController>().ResetRotate();
                if (GameManager.Instance.gameState == GameState.inProgress)
                {
                    GameManager.Instance.IncrementJump();

                }
            }
           
            // Falling platforms give way on every player contact, except in the Continue state.
            if (myType == PlatformType.falling && GameManager.Instance.gameState != GameState.Continue)
            {
                StartCoroutine(Fall());
            }
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            other.transform.parent.parent = transform.parent.parent;
        }
    }
    internal void SetType(int type, int animType = 0)
    {
        leftRight = false;
        // The loop stops one short of the child count, so the last variant child keeps whatever
        // active state it already had.
        for (int i = 0; i < transform.GetChild(0).childCount - 1; i++)
        {
            if (type == i) {
                transform.GetChild(0).GetChild(type).gameObject.SetActive(true);
            }
            else
            {
                transform.GetChild(0).GetChild(i).gameObject.SetActive(false);
            }
        }
        // The type index is cast straight to PlatformType, so the variant child order has to match
        // the enum order.
        myType = (PlatformType)type;
        FallTime = .5f;
        if (myType == PlatformType.UpDown)
        {
            transform.GetChild(0).GetComponent<Animation>().enabled = true;
            transform.GetChild(0).GetComponent<Animation>().clip = PlatformsManager.Instance.clips[animType];
            transform.GetChild(0).GetComponent<Animation>().Play();
        }
        else
        {
            transform.GetChild(0).GetComponent<Animation>().enabled = false;
        }

        if (myType == PlatformType.leftRight)
        {
            leftRight = true;
        }

        // Resets the visual child to its base height, which a bobbing animation or an earlier type
        // may have changed.
        transform.GetChild(0).localPosition = Vector3.up * -4.8f;
    }


    IEnumerator Fall()
    {
        transform.GetComponentInChildren<AudioSource>().Play();
        // FallTime is set to 0.5 s by SetType. The sound plays first, and gravity takes over after
        // the delay.
        yield return new WaitForSeconds(FallTime);
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Rigidbody>().useGravity = true;
    }
}
