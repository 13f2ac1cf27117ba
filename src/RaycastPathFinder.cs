using UnityEngine;
using Mirror;

/// <summary>
/// Walks the creep's Rigidbody toward _target on the server, turning it the way it moves, and
/// stops it within _stoppingDistance.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class RaycastPathFinder : MonoBehaviour
{
    private Creep _creep;
    private Rigidbody _rb;

    [Header("Pathfinding")]
    public Transform _target = null;
    public bool _disablePathing = false;
    public bool _isStoppedAndNearTarget = false;
    [SerializeField] private float _stoppingDistance = 3.5f;
    [SerializeField] private float _groundCheckDistance = 0.75f;
    private float _disablePathingBuffer = 0f;

    void Awake()
    {
        _creep = GetComponent<Creep>();
        _rb = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Turns pathing off for the given seconds, after which it comes back on.
    /// </summary>
    public void Disable_Pathfinding(float _time)
    {
        _disablePathing = true;
        _disablePathingBuffer = _time;
    }

    [ServerCallback]
    void FixedUpdate()
    {
        if (!NetworkServer.active) { return; }

        if (_disablePathingBuffer > 0f)
        {
            _disablePathingBuffer -= Time.fixedDeltaTime;
            if (_disablePathingBuffer <= 0f) { _disablePathing = false; }
        }

        _isStoppedAndNearTarget = false;

        if (_disablePathing || !_target) { return; }

        // Only walks or stops on the ground; in the air or leaving it (a jump, a knockback's lift)
        // the current velocity carries on.
        if (!RayGroundCheck() || _rb.velocity.y > 0f) { return; }

        Vector3 _toTarget = _target.position - transform.position;
        _toTarget.y = 0f;

        if (_toTarget.magnitude <= _stoppingDistance)
        {
            _isStoppedAndNearTarget = true;
            _rb.velocity = new Vector3(0f, _rb.velocity.y, 0f);
            return;
        }

        float _speed = _creep._scriptCreep._movementSpeed;
        Vector3 _dir = _toTarget.normalized;
        _rb.velocity = new Vector3(_dir.x * _speed, _rb.velocity.y, _dir.z * _speed);
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(_dir), 12.5f * Time.fixedDeltaTime);
    }

    /// <summary>
    /// A short ray down from just above the creep's pivot (its feet) onto Default or Ground.
    /// </summary>
    public bool RayGroundCheck()
    {
        PhysicsScene _physics = gameObject.scene.GetPhysicsScene();
        return _physics.Raycast(transform.position + Vector3.up * 0.5f, Vector3.down, _groundCheckDistance, LayerMask.GetMask("Default", "Ground"));
    }
}
