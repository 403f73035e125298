/*
 * Drives the player frog: it reads swipes, jumps toward the next landing point, detects death and
 * applies the chosen skin. OnMouseDown, OnMouseDrag and OnMouseUp measure the swipe; OnMouseUp
 * checks the UI and game state and calls Fire, which rejects long drags and calls Jump. Jump picks
 * a target from the pointer ray and tar, and FixedUpdate moves the frog there along a SmoothStep
 * curve until t passes 0.8. Falling below GoDeadY calls GoDead once per life; Die and Eated end
 * the run through GameManager, and ResetPosition restores the frog for a continue. The shop
 * methods browse skins through AchievementManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;
using UnityEngine.Audio;

public class PlayerController : MonoBehaviour
{

    public static PlayerController Instance;
    public ParticleSystem JumpPs;
    public ParticleSystem SplashPs;
    public GameObject PiranahGroupe;
    public AudioClip splashClip,jumpClip,collectClip;
    public AudioSource audioFrog;
    public Transform tar;
    [FormerlySerializedAs("MyAnim")]
    public Animator FrogAnimator;
    public float speed;
    public Achievement currentSkin;
    public SkinnedMeshRenderer myMesh;
    /// <summary>
    /// Drag time limit: Fire jumps only when CountDrag, the seconds spent dragging, is below it.
    /// </summary>
    public float TimeSwipe;
    public float CountDrag;
    public List<GameObject> Accessories;
    public float StoreUpMotion, StoreLeftMotion;
    /// <summary>
    /// Seconds a full move would take; FixedUpdate advances t by the step divided by this.
    /// </summary>
    public float timeToReachTarget = 0.5f;
    public int dirSpeed = 25;
    /// <summary>
    /// Minimum upward swipe, in screen pixels, for a release to count as a jump.
    /// </summary>
    public float SwipeToJump = 3;
    /// <summary>
    /// Interpolation progress from 0 at takeoff; SetDestination resets it.
    /// </summary>
    private float t = 0f;
    private Vector3 startPosition;
    private Vector3 target;
    private Rigidbody rb;
    private int JumpIdleHash = 1700105030;
    private bool alive = true;
    private Quaternion normal;

    /// <summary>
    /// Guards Jump against starting a new jump mid-air.
    /// </summary>
    [SerializeField]    //this property will be visible in the editor
    private bool isJumping = false;

    public bool IsJumping
    {
        get
        {
            return isJumping;
        }
    }

    void Awake()
    {
        Instance = this;
    }

    void Start ()
    {
        ApiManager.Instance.OpenLoadingScreen();
        // Achievements are updated before the stored skin is read, so its tint reflects any new
        // unlock.
        AchievementManager.Instance.CheckAchievement();
        currentSkin = AchievementManager.Instance.GetCurrentSkin();
        SetSkin(currentSkin);

        Application.targetFrameRate = 120;
        FrogAnimator.SetBool("Jump",isJumping);
        target = transform.position;
        rb = GetComponent<Rigidbody>();
        normal = transform.rotation;
        
        m_CharacterTargetRot = transform.rotation;

        ApiManager.Instance.CloseLoadingScreen();
    }

    private bool look;

    public void FixedRotate()
    {
        // The target point uses only the x of a spot 4 units along the pointer ray, with y 0 and z
        // 3, so the frog turns left or right toward the pointer.
        Vector3 dest = new Vector3(Camera.main.ScreenPointToRay(Input.mousePosition).GetPoint(4f).x, 0, 3);
        Ray t = new Ray(transform.position, dest);

        Debug.DrawRay(transform.position, new Vector3(t.direction.x * 50, 5, 10), Color.red);

        transform.LookAt(t.GetPoint(4f), Vector3.up);
    }

    private void FixedUpdate()
    {
        // The jump ends before t reaches 1: at t 0.8 SmoothStep has covered 0.896 of the path. t
        // stays above 0.8 afterwards, so GoIdle runs every step until SetDestination resets it.
        if (t >0.8f)
        {
            GoIdle();
        }

        if (isJumping)
        {
            // Inside FixedUpdate, deltaTime is the fixed step; with 0.02 s and timeToReachTarget
            // 0.5, t rises by 0.04 per step.
            t += (Time.deltaTime / timeToReachTarget);
            newPos = new Vector3(Mathf.SmoothStep(startPosition.x, target.x, t), Mathf.SmoothStep(startPosition.y, target.y, t), Mathf.SmoothStep(startPosition.z, target.z, t));

            targetDir = tar.position - transform.position;
            transform.position = newPos;
        }

        if (transform.position.y <= GoDeadY)
        {
            GoDead();
        }

        currentTransition = FrogAnimator.GetAnimatorTransitionInfo(0);

        // When the animator leaves the jump clip, the jump flag is cleared too, so another jump
        // may start.
        if (currentTransition.IsUserName("JUMP->IDLE"))
        {
            isJumping = false;
            FrogAnimator.SetBool("Jump", isJumping);
        }    
    }

    private float smoothstepFactor;
    private float startTime;
    private Vector3 endPos;
    private Vector3 direction;
    private float targetX;
    private Vector3 startPos;
    private AnimatorTransitionInfo currentTransition;
    public float GoDeadY;
    public void EmitSplash()
    {
        // Splash and piranhas are placed at fixed heights under the frog's x and z.
        GameObject ps=Instantiate(SplashPs.gameObject,new Vector3(transform.position.x,-7.6f,transform.position.z), SplashPs.transform.rotation);
        ps.GetComponent<ParticleSystem>().Play();
        PiranahGroupe.transform.position = new Vector3(transform.position.x, -9.54f, transform.position.z);
        PiranahGroupe.SetActive(true);
        PiranahGroupe.GetComponent<AudioSource>().Play();
        PlayAudio(splashClip);
    }


    public void PlayAudio(AudioClip clip)
    {
        // Replacing the clip stops whatever this source was playing.
        audioFrog.clip = clip;
        audioFrog.Play();
    }

    private Vector3 newPos;
    private Vector3 targetDir;
    public void EmitJump()
    {
        JumpPs.transform.position = transform.position;
        JumpPs.Play(true);
    }

    public void GoIdle()
    {
        look = true;
        isJumping = false;
        FrogAnimator.SetBool("Jump", isJumping);
    }

    internal void GoDead()
    {
        // isEmitSplash makes the death sequence run once per life; ResetPosition sets it again,
        // and Eated clears it so being eaten does not also splash.
        if (isEmitSplash)
        {
            isEmitSplash = false;
            EmitSplash();

            transform.rotation = normal;

            // Kinematic and without gravity, the body stays where SetDeadPosition puts it.
            rb.useGravity = false;
            rb.isKinematic = true;

            FrogAnimator.Play("Death");

            if (currentSkin.MyAnim != null)
            {
                currentSkin.MyAnim.Play("Death");
            }

            SetDeadPosition();
        }
    }


    internal void SetDeadPosition()
    {
        transform.position = new Vector3(transform.position.x, -9.8f, transform.position.z);
    }

    public bool isEmitSplash=true;
    void OnCollisionEnter(Collision collision)
    {
        // While touching something only X rotation is frozen; in the air all rotation is frozen.
        rb.constraints = RigidbodyConstraints.FreezeRotationX;
    }

    void OnCollisionExit(Collision collision)
    {
        rb.constraints = RigidbodyConstraints.FreezeRotation;
    }

    void OnMouseDown()
    {
        startPos = Input.mousePosition;

    }

    void OnMouseDrag()
    {
        
        // OnMouse events fire only for presses on this object's collider; drag time accumulates
        // until Fire resets it.
        CountDrag += Time.deltaTime;
    }


    void OnMouseUp()
    {
        endPos = Input.mousePosition;
        direction = endPos - startPos;
        
        // Perform a jump only if the current state does not equal specific states 

        Touch touch = Input.touchCount > 0 ? Input.GetTouch(0) : new Touch { fingerId = -1 };
        
        // Without a touch, fingerId -1 makes the UI check use the mouse pointer; releases over UI
        // elements are ignored.
        if (!EventSystem.current.IsPointerOverGameObject(touch.fingerId))
        {
            switch (GameManager.Instance.gameState)
            {
                case GameState.BeforeStart:
                    if (direction.y > SwipeToJump)
                    {
                        // Before the first jump, a long enough upward swipe closes the language
                        // panel even if no jump follows.
                        PanelLang.Instance.Close();
                        if (alive)
                            Fire();
                    }
                    break;
                case GameState.inProgress:

                    if (direction.y > SwipeToJump && alive)
                    {
                        Fire();
                    }
                    break;
                case GameState.GameOver:
                    break;
                case GameState.Shop:
                    break;
                case GameState.Continue:
                    break;
                case GameState.Pause:
                    break;
                default:
                    break;
            }
        } 
    }

    public void Previous()
    {
        SetSkin(AchievementManager.Instance.GetPreviousSkin());
    }

    public void Next()
    {
        SetSkin(AchievementManager.Instance.GetNextSkin());
    }

    public void Select()
    {
        // Only unlocked skins can be chosen; the choice is stored in prefs, and the camera and
        // frog return from the shop view.
        if (currentSkin.isAchieved)
        {
            gameObject.GetComponent<TurnTable>().enabled = false;
            GameManager.Instance.CloseShop();
            AchievementManager.Instance.SetSkin(currentSkin.name);
            UiManager.Instance.SetSkinInfo(currentSkin);
            Camera.main.transform.parent.GetComponent<Animation>().Play("CameraDollyOut");
            transform.DORotate(Vector3.up * 0, 0.5f);
        }
        else
        {
            UiManager.Instance.Shake();
        }
    }

    public void Close()
    {
        // Reverts to the stored skin, dropping any skin browsed but not selected.
        SetSkin(AchievementManager.Instance.GetCurrentSkin());
        gameObject.GetComponent<TurnTable>().enabled = false;
        GameManager.Instance.CloseShop();
        AchievementManager.Instance.SetSkin(currentSkin.name);
        UiManager.Instance.SetSkinInfo(currentSkin);
        Camera.main.transform.parent.GetComponent<Animation>().Play("CameraDollyOut");
        transform.DORotate(Vector3.up * 0, 0.5f);
    }


    public void OpenShop()
    {
        // The shop opens only before a run starts.
        if(GameManager.Instance.gameState == GameState.BeforeStart)
        {

            UiManager.Instance.SetSkinInfo(currentSkin);
            UiManager.Instance.SetSelectButton(true);
            gameObject.GetComponent<TurnTable>().enabled = true;
            GameManager.Instance.OpenShop();
            transform.DORotate(Vector3.up * 180, 0.5f);
            Camera.main.transform.parent.GetComponent<Animation>().Play("CameraDolly");
            UiManager.Instance.OpenShop();

        }
        
    }

    public void ResetPosition()
    {
        // Undoes the death paths: camera follow, piranha parenting, disabled colliders, the
        // trigger collider from Die and the frozen body from GoDead.
        FollowTarget.Stop = false;

        
        PiranahJump pj = GetComponentInParent <PiranahJump>();
        if (pj != null)
        {
            pj.GameOver = false;
        }
        // Moves the frog out from under any PiranahJump parent to GameManager's grandparent.
        transform.parent = GameManager.Instance.transform.parent.parent;

        Collider[] cols = gameObject.GetComponentsInChildren <Collider>();
        foreach (Collider c in cols)
        {
            c.enabled = true;
        }

        Camera.main.GetComponent<FollowTarget>().target = transform;
        PiranahGroupe.SetActive(false);
        ResetRotate();
        // Places the frog 5 units above tar's grandparent and calls SetType(0, 0) on that object's
        // LandingScript.
        transform.position = tar.parent.parent.position + Vector3.up * 5f;
        tar.parent.parent.GetComponent<LandingScript>().SetType(0, 0);
        
        GetComponent<BoxCollider>().isTrigger = false;
        isJumping = false;
        FrogAnimator.enabled = true;
        FrogAnimator.SetBool("Jump", isJumping);
        FrogAnimator.Play("Idle");

        if (currentSkin.MyAnim != null)
        {
            currentSkin.MyAnim.Play("Idle");
        }

        alive = true;
        isEmitSplash = true;
        rb.isKinematic = false;
        rb.useGravity = true;
    }

    public void Eated()
    {
        if (alive)
        {
            isJumping = false;
            // The animator is disabled and gravity turned off; clearing isEmitSplash keeps GoDead
            // from also running.
            FrogAnimator.enabled = false;
            
            alive = false;
            isEmitSplash = false;
            rb.isKinematic = false;
            rb.useGravity = false;
            GameManager.Instance.GameOver();
        }
        
    }

    public void Fire()
    {
        // Drags lasting TimeSwipe or longer never jump; CountDrag is reset either way.
        if (CountDrag < TimeSwipe)
        {
            ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));

            switch (GameManager.Instance.gameState)
            {
                case GameState.Continue:
                    Jump();
                    break;
                case GameState.BeforeStart:
                    alive = true;
                    // The first jump also starts the run.
                    GameManager.Instance.StartGame();

                    Jump();

                    break;
                case GameState.inProgress:
                    Jump();
                    break;
                case GameState.GameOver:
                    break;
                case GameState.Shop:
                    break;
                case GameState.Pause:
                    break;
                default:
                    break;
            }
        }
        CountDrag = 0;
    }


    Ray ray;
    void Jump()
    {
        if (!isJumping)
        {
            PlayAudio(jumpClip);
            EmitJump();
            ResetRotate();
            FixedRotate();
            
            // The ray's x direction scaled by dirSpeed gives the sideways target: with direction x
            // 0.2 and dirSpeed 25, targetX is 5.
            targetX = ray.direction.x * dirSpeed;
            // The Vector2 conversion compares only x and y. When the scaled ray is within 10 units
            // of tar, the frog lands exactly on tar; otherwise it keeps tar's height and depth but
            // takes targetX.
            if (Vector2.Distance(ray.direction * dirSpeed, tar.position) <= 10)
            {
                target = tar.position;
            }
            else
            {
                target = new Vector3(targetX, tar.position.y, tar.position.z);
            }

            startTime = Time.deltaTime;
            look = false;
            isJumping = true;
            FrogAnimator.SetBool("Jump", isJumping);
            if (currentSkin.MyAnim != null)
            {
                currentSkin.MyAnim.Play("Jump");
            }
            startPosition = transform.position;
            // Resets t and the start point, so FixedUpdate begins a new move.
            SetDestination(target, timeToReachTarget);
        }
    }

    public void ResetRotate()
    {
        transform.rotation = Quaternion.identity;
    }

    public void SetSkin(Achievement skin)
    {

        myMesh = skin.MyMesh;
        // Both the skin's MainMat and the mesh's material are tinted below.
        myMesh.material = skin.MainMat;
        UiManager.Instance.SetSkinInfo(skin);

        // All accessories are hidden first, then only the skin's own are shown.
        foreach (GameObject g in Accessories)
        {
            g.SetActive(false);
        }

        if (skin.Acc.Count != 0)
        {
            foreach (GameObject a in skin.Acc)
            {
                a.SetActive(true);
            }
        }

        // Unlocked skins are shown white with Select enabled; locked ones are grey with Select
        // disabled.
        if (skin.isAchieved)
        {
            UiManager.Instance.SetSelectButton(true);
            skin.MainMat.color = new Color(1, 1, 1, 1);
            myMesh.material.color = new Color(1, 1, 1, 1);
            if (skin.AccMat.Count != 0)
            {
                foreach (Material m in skin.AccMat)
                {
                    m.color = new Color(1, 1, 1, 1);
                }
            }
        }
        else
        {
            UiManager.Instance.SetSelectButton(false);
            skin.MainMat.color = Color.grey;
            myMesh.material.color = Color.grey;
            if (skin.AccMat.Count != 0)
            {
                foreach (Material m in skin.AccMat)
                {
                    m.color = Color.grey;
                }
            }
        }

        

        currentSkin = skin;
    }

    internal void Die()
    {
        if (alive)
        {
            isJumping = false;
            FrogAnimator.SetBool("Jump", isJumping);
            alive = false;
            FrogAnimator.Play("Death");

            if (currentSkin.MyAnim != null)
            {
                currentSkin.MyAnim.Play("Death");
            }

            // A trigger collider lets the frog fall through what it touched.
            GetComponent<BoxCollider>().isTrigger = true;
            GameManager.Instance.GameOver();
        }
    }

    IEnumerator RigiLock()
    {
        yield return new WaitForSeconds(0.9f);
    }

    public float XSensitivity = 2f;

    Quaternion m_CharacterTargetRot;

    private void SetDestination(Vector3 destination, float time)
    {
        t = 0f;
        startPosition = transform.position;
        timeToReachTarget = time;
        target = destination;
    }

}
