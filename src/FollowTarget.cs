/*
 * Keeps a camera level with its target along z only. Start records the offset and clears the
 * static Stop flag, and each LateUpdate then sets z to the target's z plus that offset while x and
 * y stay put.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour
{
    public static bool Stop;
    public Transform target;

    private Vector3 offset;

    void Start()
    {
        Stop = false;
        offset = transform.position - target.position;
    }

    void LateUpdate()
    {
        if (!Stop)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, target.position.z + offset.z);
        }
    }
}
