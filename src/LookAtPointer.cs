/*
 * When Space is pressed, turns the object horizontally toward the mouse's screen x, looking 4
 * units along a direction built from that x and a fixed forward value of 3.
 */
using UnityEngine;


public class LookAtPointer : MonoBehaviour
{
    public float XSensitivity = 2f;

    private Quaternion m_CharacterTargetRot;

    private void Start()
    {
        m_CharacterTargetRot = transform.rotation;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            FixedRotate();
        }
    }
    
    public void FixedRotate()
    {
        Vector2 point1 = Camera.main.ScreenPointToRay(Input.mousePosition).GetPoint(4);
        // y is set to zero so the target point stays at the object's own height, and LookAt then
        // only changes yaw.
        Vector3 betweenPoints = new Vector3(point1.x, 0, 3);
        Ray ray = new Ray(transform.position, betweenPoints);
        transform.LookAt(ray.GetPoint(4), Vector3.up);
    }
    
}
