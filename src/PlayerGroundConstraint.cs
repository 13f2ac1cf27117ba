/*
 * Lets the local player ride moving platforms. A marker transform is parented to a
 * MovingPlatform-tagged surface below the player and placed just above the hit point. A
 * ParentConstraint with that marker as its source is active only while the player is grounded,
 * gives no input and is within _constraintDetection of such a platform. Init_ResetConstraint holds
 * the constraint off for a set time, and copies that are not the local player keep it off.
 */
using Mirror;
using UnityEngine;
using UnityEngine.Animations;

public class PlayerGroundConstraint : NetworkBehaviour
{
    //Components
    private Player _player = null;
    private PlayerMove _pMov = null;

    [Header("Constraints")]
    [SerializeField] private ParentConstraint _parentConstraint = null;
    /// <summary>
    /// Height of the marker above the platform hit point; for example, a hit at y = 10 puts the
    /// marker at y = 10.45.
    /// </summary>
    [SerializeField] private float _constraintOffset = 0.45f;
    [SerializeField] private Transform _constraintVirtualPosition = null;
    /// <summary>
    /// Longest downward ray for the player to count as standing on a platform, while the ray that
    /// places the marker has no length limit.
    /// </summary>
    [SerializeField] private float _constraintDetection = 1.35f;
    private ConstraintSource _constraintSource = new ConstraintSource();
    private bool _disableConstraint = false;

    //Awake
    private void Awake()
    {
        _player = GetComponent<Player>();
        _pMov = GetComponent<PlayerMove>();
    }

    //Authority
    public override void OnStartAuthority()
    {
        base.OnStartAuthority();
        // Only the owning instance registers the marker, as source 0, which the rebuild path in
        // Update later overwrites with SetSource(0, ...).
        _constraintSource.sourceTransform = _constraintVirtualPosition;
        _parentConstraint.AddSource(_constraintSource);
    }

    //Functions
    public void Init_ResetConstraint(float _timer)
    {
        // Calls made while a re-enable is pending are ignored, so the timer is not extended; calls
        // at 0 s and 0.5 s with a 2 s timer both end at 2 s.
        if (IsInvoking(nameof(Reenable_ConstraintFunction))) { return; }
        Invoke(nameof(Reenable_ConstraintFunction), _timer);
        // Update cannot turn the constraint back on until the timer clears the flag, though it
        // still refreshes the rest values.
        _parentConstraint.constraintActive = false;
        _disableConstraint = true;
    }

    private void Reenable_ConstraintFunction() => _disableConstraint = false;

    //Update
    private void Update() => Handle_GroundConstraint();

    private void Handle_GroundConstraint()
    {
        if (!isLocalPlayer)
        {
            _parentConstraint.constraintActive = false;
            return;
        }

        PhysicsScene myScene = gameObject.scene.GetPhysicsScene();
        RaycastHit _rayHit;

        // A lost marker is rebuilt and becomes the constraint's source.
        if (_constraintVirtualPosition == null)
        {
            GameObject _pos = new GameObject("_newVirtualPositioner");
            _constraintVirtualPosition = _pos.transform;
            _constraintSource.sourceTransform = _constraintVirtualPosition;
            _parentConstraint.SetSource(0, _constraintSource);
            _parentConstraint.constraintActive = false;
        }

        // While loading, the marker goes back onto the player at its origin so it is not left on a
        // platform.
        if (_player._currentGameCondition == GameCondition.Loading_Game)
        {
            _constraintVirtualPosition.SetParent(transform);
            _constraintVirtualPosition.localPosition = Vector3.zero;
            _parentConstraint.constraintActive = false;
            return;
        }

        // The marker is moved only when the player is airborne or giving input; while standing
        // still on ground it stays on the platform and moves with it.
        if ((_pMov.RayGroundCheck() && _pMov._worldSpaceInput == Vector3.zero) == false)
        {
            if (myScene.Raycast(transform.position, Vector3.down, out _rayHit, Mathf.Infinity, LayerMask.GetMask("Ground"), QueryTriggerInteraction.Ignore))
            {
                Transform _TF = _rayHit.collider.transform;
                if (_TF != null)
                {
                    // Ground without the MovingPlatform tag ends the frame here, leaving the
                    // constraint in its current state.
                    if (!_TF.CompareTag("MovingPlatform"))
                    {
                        return;
                    }

                    _constraintVirtualPosition.SetParent(_TF);
                    _constraintVirtualPosition.position = _rayHit.point + Vector3.up * _constraintOffset;
                }
            }
        }

        if (myScene.Raycast(transform.position, Vector3.down, out _rayHit, _constraintDetection, LayerMask.GetMask("Ground"), QueryTriggerInteraction.Ignore))
        {
            if (!_rayHit.collider.gameObject.CompareTag("MovingPlatform"))
            {
                _parentConstraint.constraintActive = false;
                return;
            }

            // Rest values are refreshed every frame over a platform, even while the timer holds
            // the constraint off.
            _parentConstraint.translationAtRest = _constraintVirtualPosition.position;
            _parentConstraint.rotationAtRest = transform.eulerAngles;

            if (_disableConstraint) { return; }
            // Moving or leaving the ground switches the constraint off at once, releasing the
            // player from the platform.
            _parentConstraint.constraintActive = _pMov.RayGroundCheck() && _pMov._worldSpaceInput == Vector3.zero;
        }
    }
}
