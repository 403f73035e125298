/*
 * Launches the frog along a ballistic arc when an upward swipe is released, aiming the throw so it
 * lands on target. Update records the swipe's start and end as world points just in front of the
 * camera's near plane. Fire solves for the launch speed at initialAngle and turns the arc toward
 * the swipe direction. isJumping starts true and only a collision clears it, so no launch happens
 * until the frog has touched something.
 */
using UnityEngine;

public class FrogController : MonoBehaviour 
{
	private Vector3 startPos;
	private Vector3 endPos;
	private Vector3 direction;
    private Vector3 mpos;

	private float touchTimeStart, touchTimeFinish, timeInterval;
    private float timeM;

    Rigidbody rb;

	[SerializeField] float throwForceInXandY = 1f;
	[SerializeField] float throwForceInZ = 100f;
	[SerializeField] float distY;
	[SerializeField] float velocity;
	[SerializeField] public Transform target;
	[SerializeField] float initialAngle;
	[SerializeField] float speed;
	[SerializeField] float holdTime;

	private Vector3 beginPosition;
	private Quaternion beginRotation;
	private float distance;
	private bool isJumping = true;

    [SerializeField]
    bool timeSwipe = false;
    float[] swipeStates;


    public Animator myanim;

    float LastY;

	void Awake () 
	{
		Application.targetFrameRate = 60;
	}

	void Fire ()
	{
		isJumping = true;

		Rigidbody rb = GetComponent<Rigidbody>();

		// Store target into helper variable
		Vector3 targetPos = target.position;
 
		// Store gravity value into helper variable
		float gravityValue = Physics.gravity.magnitude;
 
		// Radian conversion for initial angle
		float angle = initialAngle * Mathf.Deg2Rad;
 
		// Target Position flattened to x and z axis
		Vector3 planarTarget = new Vector3(targetPos.x,0, targetPos.z); 
		Vector3 planarPosition = new Vector3(transform.position.x, 0, transform.position.z); 
		float distance = Vector3.Distance(planarTarget, planarPosition);
 
		float verticalDistance = transform.position.y - targetPos.y;

		// Launch speed for a projectile at angle θ that covers horizontal distance d while
		// dropping h: with θ 45°, g 9.81, d 10 and h 0, the root is sqrt(490.5 / 10) ≈ 7.0, and
		// dividing by cos 45° gives about 9.9.
		float velocity = (1 / Mathf.Cos(angle)) * Mathf.Sqrt( 0.5f * gravityValue * Mathf.Pow(distance,2) / (distance * Mathf.Tan(angle) + verticalDistance) );
 
		Vector3 initialVelocity = new Vector3(0f, velocity  * Mathf.Sin(angle), velocity * Mathf.Cos(angle));

		directionFire = new Vector3(endPos.x - startPos.x, 0 , endPos.y - startPos.y);
		// Signed angle about the vertical between the swipe (screen x and y mapped to world x and
		// z) and forward; the arc is rotated by it.
		float rotateAngle = Vector3.SignedAngle (directionFire, Vector3.forward, Vector3.down);
		Vector3 finalVelocity = Quaternion.AngleAxis(rotateAngle, Vector3.up) * initialVelocity;

		// Scaling by mass makes the impulse change the velocity by exactly finalVelocity.
		rb.AddForce(finalVelocity * rb.mass, ForceMode.Impulse);
	}

    Vector3 directionFire;
 
    void Start ()
    {
		beginPosition = transform.position;
		beginRotation = transform.rotation;
		rb = GetComponent<Rigidbody>();
    }

    void Update()
    {
		if(Input.GetMouseButtonDown(0))
		{
			touchTimeStart = Time.time;
			startPos = Input.mousePosition;
            startPos.z = Camera.main.nearClipPlane + 0.1f;
            startPos = Camera.main.ScreenToWorldPoint(startPos);
		}

		if(Input.GetMouseButtonUp(0) && !isJumping)
		{
			touchTimeFinish = Time.time;
			timeInterval = touchTimeFinish - touchTimeStart;

			endPos = Input.mousePosition;
            endPos.z = Camera.main.nearClipPlane + 0.1f;
            endPos = Camera.main.ScreenToWorldPoint(endPos);
			// Only swipes that end higher than they began launch the frog.
			if (endPos.y > startPos.y)
			{
				
				GetComponent<Animator>().Play("Jump");
				direction = startPos - endPos;
				rb.isKinematic = false;
				Fire();
				isJumping = true;
				
			}
		}
    }
    
	public void Die()
	{
	}
    
	void OnCollisionEnter(Collision collision)
	{
		isJumping = false;
	}
    
	void OnCollisionExit(Collision collision)
	{
        
    }
}
