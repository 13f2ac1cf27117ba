/*
 * Drives a Rigidbody skill object with its own gravity, which strengthens the longer the object
 * stays airborne, on top of SkillObject's timers and spawning. Init_Force launches it, and
 * FixedUpdate keeps an optional constant forward speed and applies gravity. The first step in
 * which a short downward ray hits Default or Ground runs Init_Collide once.
 */
using UnityEngine;
using Mirror;
using TMPro;

[RequireComponent(typeof(Rigidbody))]
public class RigidbodySkillObject : SkillObject
{
    private Vector3 gravity;

    [Header("Object Physics")]
    [SerializeField] private Rigidbody rb = null;
    [SerializeField] private float forceVelocity = 75.5f;
    [SerializeField] private float constantForwardVelocity = 0f;
    [SerializeField] private float upwardsVelocity = 12.5f;
    [SerializeField] private bool isStopped = false;

    [SerializeField] private float gravityScale = 0.8f;
    [SerializeField] private float gravity_groundDetection = 0.02f;

    private float airTime = 0f;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }
    public override void OnEnable()
    {
        base.OnEnable();

        // Velocity, gravity, air time and the collision flags are reset on each enable, so a
        // reactivated object starts at rest.
        rb.velocity = Vector3.zero;

        gravity = Vector3.zero;
        airTime = 0f;

        isStopped = false;
        isCollided = false;
        wallCollide = false;
    }
    public bool RayGroundCheck()
    {
        LayerMask groundMask = LayerMask.GetMask("Default", "Ground");
        if (Physics.Raycast(transform.position, Vector3.down, gravity_groundDetection, groundMask))
            return true;
        else
            return false;
    }
    void FixedUpdate()
    {
        if (constantForwardVelocity > 0f)
        {
            Vector3 forwardVelocity = transform.forward * constantForwardVelocity;
            forwardVelocity.y = rb.velocity.y;
            rb.velocity = forwardVelocity;
        }

        Handle_Gravity();
    }
    private void Handle_Gravity()
    {
        Apply_Gravity();
        Handle_AirTime();

        if (transform.position.y < -125)
        {
            StopAllCoroutines();
            gameObject.SetActive(false);
        }
    }
    public void Init_Force(Vector3 dir)
    {
        rb.AddForce(dir * forceVelocity, ForceMode.VelocityChange);
        // The upward value replaces whatever vertical speed the force gave, so dir only shapes the
        // horizontal launch; for example, dir (0,1,1) gives (0,75.5,75.5), and then y becomes
        // 12.5.
        rb.velocity = new Vector3(rb.velocity.x, upwardsVelocity, rb.velocity.z);
    }
    public override void Init_Collide()
    {
        isCollided = true;
        rb.velocity = Vector3.zero;

        if (objectSpawn_OnCollide != null)
        {
            GameObject newObj = PoolManager._current.RequestObject(objectSpawn_OnCollide.name, 0f);
            newObj.transform.position = transform.position;
            newObj.transform.rotation = transform.rotation;
        }

        if (dissipateOnCollide == true)
        {
            Init_DissipateObject(0f);
        }
    }

    public static float globalGravity = -25.81f;
    private void Apply_Gravity()
    {
        if (isStopped == true)
            return;

        gravity = globalGravity * gravityScale * Vector3.up;

        if (!RayGroundCheck())
        {
            // The force is relative to the object's rotation and scales with airTime; in
            // FixedUpdate, Time.deltaTime is the fixed step, so airTime gains 18.5 per second, and
            // after one second the force is about -20.65 × 18.5 ≈ -382 along local up.
            rb.AddRelativeForce(gravity * airTime);
        }
        else if (!isCollided)
        {
            Init_Collide();
        }
    }
    private void Handle_AirTime()
    {
        if (!RayGroundCheck())
        {
            airTime += 18.5f * Time.deltaTime;
        }
        else
        {
            // Touching ground zeroes velocity each step, which holds the object still after
            // Apply_Gravity has already run Init_Collide.
            rb.velocity = Vector3.zero;
            airTime = 0;
        }
    }
}
