/*
 * Drives a networked player's movement on the owning client, with Mirror syncing only the
 * server-set move speed. Each frame, Update runs the local controller in order: planar movement,
 * dash, jump input, then gravity. Everything moves the CharacterController through Move. A shared
 * _currentMovementAction gates which steps run and picks the animation, and RayGroundCheck resets
 * jump parameters on landing as a side effect. Server Target RPCs push movement locks, bounce
 * parameters and forced jumps to the owning client. Soft locks count down only while the player is
 * grounded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;

/// <summary>
/// Each frame the state machine has the player Idle, Moving, Jumping, JumpDashing, Dashing or
/// Falling. Climbing is set from outside, and Handle_Gravity and Calculate_PlayerRotation both
/// stand down for it.
/// </summary>
public class PlayerMove : NetworkBehaviour
{
    // Other Player Components
    private Player _player;
    private PlayerClimbing _pClimb;
    private PlayerVisual _pVisual;
    private PlayerCombat _pCombat;
    private PlayerWater _pWater;

    //Player Movement
    [HeaderAttribute("General Movement")]
    [SerializeField] CharacterController _playerController = null; // Used for player Movement: Horizontal and projected vertically
    /// <summary>
    /// Camera-relative step for this frame, with speed and deltaTime already applied and y zeroed.
    /// Rotation, dashing and jump forward checks read it as "has input" when it is non-zero.
    /// </summary>
    public Vector3 _worldSpaceInput;
    /// <summary>
    /// Hard_lock stops all local control. Soft locks block jumping, dashing, rotation and input
    /// until _movLockBuffer runs out on the ground.
    /// </summary>
    public MovementLockType _movementLockType = MovementLockType.None;
    public MovementAction _currentMovementAction = MovementAction.Idle;

    public float baseNormalSpeed;
    [SerializeField] float normalSpeed = 25f;

    /// <summary>
    /// Written on the server in OnStartServer, Reset_MoveSpeed and Change_MoveSpeed; Mirror copies
    /// it to clients, where Calculate_CoreMovement reads it.
    /// </summary>
    [SyncVarAttribute]
    public float _movSpeed;

    [SerializeField] float slopeForce = 4f;

    /// <summary>
    /// Seconds left on a soft lock; Update subtracts deltaTime only on grounded frames, so time
    /// spent airborne does not count.
    /// </summary>
    private float _movLockBuffer = 0f;
    private bool _isLookDirection = true;
    /// <summary>
    /// Set by server RPC; blocks jumping, rotation and planar movement until RayGroundCheck next
    /// finds ground.
    /// </summary>
    private bool _lockControlMidair = false;

    /// <summary>
    /// Cap for the extra speed that builds while moving: at 1.15 per second from 0, it takes about
    /// 2.2 seconds to reach 2.5.
    /// </summary>
    public float _maxRevUpSpeed = 2.5f;
    public float _currentRevUpSpeed = 0f;

    //Lock player rotation
    private bool lockDirectionToggle = false;

    // Height below which the player is reset
    public float _yAxisResetPosition = -250f;

    // Gravity
    [HeaderAttribute("Gravity")]
    [SerializeField] float gravityScale = 0.8f;
    [SerializeField] float groundDetection = 0.02f;
    private Vector3 _gravity;
    public float _underwaterGravityScaleMod = 0f;
    [SerializeField] float _baseGravityMultiplier;
    /// <summary>
    /// Rate at which _airTime grows in Handle_AirTime. Reset_PlayerControllerParams restores
    /// _baseGravityMultiplier, and Init_Jump overrides it only with a positive value.
    /// </summary>
    private float gravMultiply;
    [SerializeField] float defaultGravScale = 0.65f;

    // Player Controller Parameters
    [SerializeField] float defaultStepOffset = 1.65f;
    [SerializeField] float defaultSlopeOffset = 90f;

    //Air Time Falls
    public float _airTime = 0f;

    //Jumping
    [HeaderAttribute("Jumping")]
    [SerializeField] float _jumpForce = 20f;
    /// <summary>
    /// Stored by Target_SetBounceParams and replayed by Update as an Init_Jump while a
    /// Soft_lock_bounce lasts.
    /// </summary>
    private float _bounceForce = 0f;
    private float _bounceForwardForce = 0f;
    private float _bounceGravMultiply = 0f;

    //Standard jump force
    [SerializeField] float _standardJumpForce = 20f;
    /// <summary>
    /// Per-second push along transform.forward during a jump: 1.65 with directional input, 9.95 for
    /// an air dash, 0 after reset.
    /// </summary>
    private float _jumpForwardForce = 0f;

    //Buffer for jump init - too fast will cause head bump
    private bool initJumpPress = false;

    //Buffer for jump
    private bool _jumpToLandBuffer = false;

    //Dashing
    [HeaderAttribute("Dash Dodge")]
    [SerializeField] float dashSpeed = 105.5f; // Distance it will take up
    [SerializeField] float dashTime = 0.45f; // Duration Active
    [SerializeField] float dashCoolDown = 0.65f; // Time until most moves are usable
    private bool _dashCooldown = false;
    /// <summary>
    /// Copy of _worldSpaceInput at the dash press. Its length is the speed times deltaTime of that
    /// frame, so dash distance follows both.
    /// </summary>
    private Vector3 _dashDir;

    //Slope Sliding
    [HeaderAttribute("Slope Sliding")]
    [SerializeField] float _slideVelocity = 15.65f;
    [SerializeField] float _slopeDetectRadius = 1.25f;
    /// <summary>
    /// Written as a side effect each time _isSlidingOnSlope is read, and used by
    /// Execute_PlayerMovement for the slide direction.
    /// </summary>
    private Vector3 _hitPointNormal;
    /// <summary>
    /// True only when grounded and a sphere cast within 1.5 units finds a surface whose angle from
    /// up exceeds the controller's slopeLimit. Init_Jump sets that limit to 0 and
    /// Reset_PlayerControllerParams sets it to defaultSlopeOffset.
    /// </summary>
    private bool _isSlidingOnSlope
    {
        get
        {
            PhysicsScene myPhysics = gameObject.scene.GetPhysicsScene();
            RaycastHit hit;
            if (RayGroundCheck() && myPhysics.SphereCast(transform.position, _slopeDetectRadius, -Vector3.up, out hit, 1.5f, LayerMask.GetMask("Default", "Ground")))
            {
                _hitPointNormal = hit.normal;
                return Vector3.Angle(_hitPointNormal, Vector3.up) > _playerController.slopeLimit;
            }
            else { return false; }
        }
    }

    private void Awake()
    {
        // Get Other Components
        _player = GetComponent<Player>();
        _pVisual = GetComponent<PlayerVisual>();
        _pClimb = GetComponent<PlayerClimbing>();
        _pCombat = GetComponent<PlayerCombat>();
        _pWater = GetComponentInChildren<PlayerWater>();
    }

    private void Start()
    {
        // Assure Player Loads at ground Base
        Reset_PlayerControllerParams();
    }

    public override void OnStartServer()
    {
        base.OnStartServer();

        // Starting speed is set on the server only. Clients get it through the SyncVar.
        _movSpeed = normalSpeed;
    }

    private void Update()
    {
        // Runs before the local-player check, but Handle_LocalPlayerControl makes the same check,
        // so remote copies do nothing here.
        Handle_LocalPlayerControl();

        if (!isLocalPlayer) { return; }

        if (_movLockBuffer > 0 && RayGroundCheck()) { _movLockBuffer -= Time.deltaTime; }

        // Streaming
        if (_player._currentGameCondition == GameCondition.In_Game && RayGroundCheck())
        {
            // Soft locks are cleared only here, on grounded in-game frames, after the countdown
            // above.
            if (_movementLockType == MovementLockType.Soft_lock || _movementLockType == MovementLockType.Soft_lock_bounce)
            {
                if (_movLockBuffer <= 0) { _movementLockType = MovementLockType.None; _movLockBuffer = 0; }

                // Checked after the expiry branch, so a bounce lock that just ran out no longer
                // relaunches. Otherwise each grounded frame while it lasts starts another bounce
                // jump. Init_Jump's landing buffer then hides the ground for 0.1 seconds.
                if (_movementLockType == MovementLockType.Soft_lock_bounce)
                {
                    Init_Jump(_bounceForce, _bounceForwardForce, _bounceGravMultiply);
                    _pVisual.Cmd_CrossFadeAnim("hurt_small", 0f, (int)VisualLayerIndex.Visual);
                }
            }
        }
    }

    /// <summary>
    /// Returns the controller to grounded defaults. It runs on start, on landing through
    /// RayGroundCheck, and on hitting a ceiling in Handle_JumpActivity. It also ends any jump by
    /// forcing Idle.
    /// </summary>
    [ClientCallbackAttribute]
    private void Reset_PlayerControllerParams()
    {
        if (!NetworkClient.active) { return; }

        _playerController.slopeLimit = defaultSlopeOffset;
        _playerController.stepOffset = defaultStepOffset;
        _jumpForce = _standardJumpForce;
        _jumpForwardForce = 0f;
        gravityScale = defaultGravScale;
        gravMultiply = _baseGravityMultiplier;
        _airTime = 0f;

        Set_MovementAction(MovementAction.Idle);
    }

    #region Control Player State
    [ClientCallbackAttribute]
    public void Set_MovementAction(MovementAction _mA)
    {
        if (!NetworkClient.active) { return; }

        // Returning on the same state keeps the animation from restarting every frame, since
        // Calculate_CoreMovement sets Moving or Idle continuously.
        if (_mA == _currentMovementAction) { return; } // Ignore - because same

        // Restrict State Change
        if (_mA == MovementAction.Falling)
        {
            // A fall cannot cut into a jump or a climb. Jumping ends only through a landing reset,
            // a ceiling hit or a dash.
            if (_currentMovementAction == MovementAction.Jumping) { return; }
            if (_currentMovementAction == MovementAction.Climbing) { return; }
        }
        if (_mA == MovementAction.Jumping)
        {
            // When an air dash finishes, the player goes back to Jumping but plays the Fall clip.
            // This path skips the animation buffer reset and the switch below.
            if (_currentMovementAction == MovementAction.JumpDashing) { _pVisual.Cmd_CrossFadeAnim("Fall", .12f, 0); _currentMovementAction = _mA; return; }
        }

        _currentMovementAction = _mA;
        _pVisual._currentAnimIterationBuffer = 0;

        switch (_currentMovementAction)
        {
            case MovementAction.Idle:
                _pVisual.Cmd_CrossFadeAnim("Idle", 0.05f, 0);
                break;
            case MovementAction.Moving:
                _pVisual.Cmd_CrossFadeAnim("Move", 0f, 0);
                break;
            case MovementAction.Jumping:
                _pVisual.Cmd_CrossFadeAnim("Jump", 0.05f, 0);
                break;
            case MovementAction.Dashing:
                _pVisual.Cmd_CrossFadeAnim("Dash", 0f, 0);
                break;
            case MovementAction.JumpDashing:
                _pVisual.Cmd_CrossFadeAnim("Dash", 0f, 0);
                break;
            case MovementAction.Falling:
                _pVisual.Cmd_CrossFadeAnim("Fall", 0.1f, 0);
                break;
            case MovementAction.Climbing:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Called by the server on the owning client. It applies the same lock as
    /// Apply_MovementLockCondition, and the timer counts only grounded time.
    /// </summary>
    [TargetRpcAttribute]
    public void Target_LockMovement(MovementLockType _lockType, float _timer)
    {
        Apply_MovementLockCondition(_lockType, _timer);
    }

    [TargetRpcAttribute]
    public void Target_LockLookRotationMidair()
    {
        _lockControlMidair = true;
    }

    [ClientCallbackAttribute]
    private void Reset_LookRotationLock()
    {
        if (!NetworkClient.active) { return; }

        _isLookDirection = true;
    }

    [ClientCallbackAttribute]
    public void Apply_MovementLockCondition(MovementLockType _lockType, float _timer)
    {
        if (!NetworkClient.active) { return; }

        _movementLockType = _lockType;
        _movLockBuffer = _timer;
    }

    [ServerCallbackAttribute]
    public void Reset_MoveSpeed()
    {
        if (!NetworkServer.active) { return; }

        _movSpeed = normalSpeed;
    }

    /// <summary>
    /// Adds to the synced speed and clamps at zero, so 25 plus -30 gives 0. Reset_MoveSpeed
    /// restores normalSpeed.
    /// </summary>
    [ServerCallbackAttribute]
    public void Change_MoveSpeed(float _value)
    {
        if (!NetworkServer.active) { return; }

        _movSpeed = _movSpeed + _value;

        if (_movSpeed < 0) { _movSpeed = 0; }
    }

    [ClientCallbackAttribute]
    public void Lock_LookRotation(float _timer)
    {
        if (!NetworkClient.active) { return; }

        _isLookDirection = false;
        // Restarting the Invoke makes the latest timer win. A 1 s lock followed 0.5 s later by a
        // 0.3 s lock unlocks at 0.8 s, not 1 s.
        if (IsInvoking("Reset_LookRotationLock")) { CancelInvoke("Reset_LookRotationLock"); }
        Invoke("Reset_LookRotationLock", _timer);
    }
    #endregion

    #region Handle Movement Methods
    [ClientCallbackAttribute]
    private void Handle_LocalPlayerControl()
    {
        if (!NetworkClient.active) { return; }

        if (!isLocalPlayer) { return; }

        // Buffering and hard locks skip gravity as well as input, so the player holds position in
        // the air.
        if (_player._bufferingStatus) { return; }

        // Player has no movement control
        if (_movementLockType == MovementLockType.Hard_lock) { return; }

        //Streaming
        Handle_MovementControl();
        // Dash runs after movement so it uses this frame's _worldSpaceInput. Gravity runs last and
        // moves on top of any jump push.
        Handle_DashControl();
        Handle_JumpControl();
        Handle_Gravity();
        // Fall-out recovery: anyone at or below _yAxisResetPosition is moved to (0, 150, 0). The
        // controller is disabled around the assignment so it does not overwrite the new position.
        if (transform.position.y <= _yAxisResetPosition)
        {
            _playerController.enabled = false;
            transform.position = new Vector3(0, 150, 0);
            _playerController.enabled = true;
        }
    }

    [ClientCallbackAttribute]
    public void Handle_MovementControl()
    {
        if (!NetworkClient.active) { return; }

        // CORE MOVEMENT
        Calculate_CoreMovement();

        // PLAYER ROTATION BASED ON MOVEMENT
        Calculate_PlayerRotation();

        // MOVE THE PLAYER
        Execute_PlayerMovement();
    }

    private bool OnSlope()
    {
        // Airborne states never count as on a slope, so the extra downward push only applies to
        // grounded states.
        if (_currentMovementAction == MovementAction.Jumping || _currentMovementAction == MovementAction.JumpDashing || _currentMovementAction == MovementAction.Falling) { return false; }

        PhysicsScene myPhysics = gameObject.scene.GetPhysicsScene();
        RaycastHit hit;
        // The ray reaches half the controller height times 12.5, which is 12.5 units for a height
        // of 2. Any hit whose normal is not exactly up counts as a slope.
        if (myPhysics.Raycast(transform.position, Vector3.down, out hit, (_playerController.height / 2) * 12.5f, LayerMask.GetMask("Default", "Ground")))
        {
            if (hit.normal != Vector3.up)
                return true;
        }

        return false;
    }

    public bool RayGroundCheck()
    {
        // During the 0.1 s after Init_Jump this reports airborne, so the ground the jump starts
        // from does not reset the jump at once.
        if (_jumpToLandBuffer) { return false; }

        LayerMask mask = LayerMask.GetMask("Default", "Ground");
        PhysicsScene myPhysics = gameObject.scene.GetPhysicsScene();
        RaycastHit hit;
        // Grounded if a 0.25-radius sphere cast finds ground within groundDetection, or the
        // controller reports isGrounded from its last Move.
        if (myPhysics.SphereCast(transform.position, 0.25f, Vector3.down, out hit, groundDetection, mask) || _playerController.isGrounded)
        {
            // Landing from any airborne state resets parameters and sets Idle. Each call here can
            // change the movement state.
            if (_currentMovementAction == MovementAction.Jumping) { Reset_PlayerControllerParams(); }
            if (_currentMovementAction == MovementAction.JumpDashing) { Reset_PlayerControllerParams(); }
            if (_currentMovementAction == MovementAction.Falling) { Reset_PlayerControllerParams(); }

            if (_lockControlMidair) { _lockControlMidair = false; }
            return true;
        }
        else { return false; }
    }

    [ClientCallbackAttribute]
    public void Handle_Gravity()
    {
        if (!NetworkClient.active) { return; }

        // Climbing zeroes _airTime so gravity starts fresh after a climb.
        if (_pClimb._isClimbing) { _airTime = 0; return; }

        _gravity = GameManager._globalGravity * (gravityScale + _underwaterGravityScaleMod) * Vector3.up;

        // The step scales with _airTime, which starts at zero after a jump or landing, so the pull
        // builds over time. With gravMultiply 1, it is half strength after 0.5 s in the air.
        if (!RayGroundCheck()) { _playerController.Move(_airTime * Time.deltaTime * _gravity); }

        Handle_AirTime();
    }

    [ClientCallbackAttribute]
    public void Handle_JumpControl()
    {
        if (!NetworkClient.active) { return; }

        // On land, jumping needs ground and no current jump. In water both checks are skipped, so
        // the player can jump again mid-air, subject to the gates below.
        if (!_pWater._isInWater) { if (!RayGroundCheck() || _currentMovementAction == MovementAction.Jumping) { return; } }

        // Jumping is locked out
        if (_movementLockType != MovementLockType.None) { return; }

        // Jump To Land Buffer
        if (_jumpToLandBuffer) { return; }

        // Jumping for current terrain is inhibited
        if (_isSlidingOnSlope) { return; }

        // Lock control mid air after player initiates attack command
        if (_lockControlMidair) { return; }

        // Player already performing jump
        if (initJumpPress) { return; }

        // Typing in chat window
        if (_player._inChat) { return; }

        if (Input.GetKeyDown(InputControlManager.current.jump)) { Handle_JumpInit(); }
    }

    /// <summary>
    /// Lets the server launch the owning client with chosen force, forward push and gravity rate.
    /// </summary>
    [TargetRpcAttribute]
    public void Target_InitJump(float _force, float _forwardForce, float _gravityMultiply)
    {
        Init_Jump(_force, _forwardForce, _gravityMultiply);
    }

    [TargetRpcAttribute]
    public void Target_SetBounceParams(float _force, float _forwardForce, float _gravityMultiply)
    {
        _bounceForce = _force;
        _bounceForwardForce = _forwardForce;
        _bounceGravMultiply = _gravityMultiply;
    }

    /// <summary>
    /// Starts a jump. It zeroes _airTime, turns the ground check off for 0.1 s, blocks another
    /// press, swaps in the given forces and zeroes slopeLimit and stepOffset, then sets Jumping.
    /// Handle_JumpActivity then applies the forces each frame until a landing or a ceiling calls
    /// Reset_PlayerControllerParams.
    /// </summary>
    [ClientCallbackAttribute]
    public void Init_Jump(float _force, float _forwardForce, float _gravityMultiply)
    {
        if (!NetworkClient.active) { return; }

        float _jumpBuffer = .1f;

        // In water after more than 1.5 of air time, the re-press block lasts 1 s instead of 0.1 s,
        // which spaces out swim jumps.
        if (_pWater._isInWater)
        {
            if (_airTime > 1.5f)
            { _jumpBuffer = 1f; }
        }

        // Zero or less keeps the current rate, so the plain jumps from Handle_JumpInit, which pass
        // 0, keep _baseGravityMultiplier.
        if (_gravityMultiply > 0) { gravMultiply = _gravityMultiply; }

        _airTime = 0f;
        _jumpToLandBuffer = true;
        initJumpPress = true;

        // The IsInvoking guards leave a pending timer in place, so a second jump inside the window
        // does not extend it.
        if (!IsInvoking("JumpPress")) { Invoke("JumpPress", _jumpBuffer); }
        if (!IsInvoking("JumpToLandBuffer")) { Invoke("JumpToLandBuffer", .1f); }

        _jumpForce = _force;
        _jumpForwardForce = _forwardForce;
        // With no step offset or slope limit, the controller will not step up or climb surfaces
        // while rising.
        _playerController.slopeLimit = 0f;
        _playerController.stepOffset = 0f;

        Set_MovementAction(MovementAction.Jumping);
    }

    [ClientCallbackAttribute]
    private void JumpPress()
    {
        if (!NetworkClient.active) { return; }

        initJumpPress = false;
    }

    [ClientCallbackAttribute]
    private void JumpToLandBuffer()
    {
        if (!NetworkClient.active) { return; }

        _jumpToLandBuffer = false;
    }
    
    [ClientCallbackAttribute]
    public void Handle_DashControl()
    {
        if (!NetworkClient.active) { return; }

        if (_player._inChat || _player._inUI) { return; }

        // Lock Control
        if (_movementLockType != MovementLockType.None) { return; }

        // Leaving a dash when buffering puts the player back to Idle before any dash motion.
        if (_player._bufferingStatus) { if (_currentMovementAction == MovementAction.Dashing) { Set_MovementAction(MovementAction.Idle); return; } }

        // Keep Moving Forward
        if (_currentMovementAction == MovementAction.Dashing || _currentMovementAction == MovementAction.JumpDashing)
        {
            // _dashDir is the input stored at the dash press, speed and deltaTime included, so the
            // dash keeps its direction and moves dashSpeed times that step each frame.
            _playerController.Move(_dashDir * dashSpeed);
        }

        if (Input.GetKeyDown(InputControlManager.current.dash))
        {
            // Only if direction is being inputted
            if (_worldSpaceInput == Vector3.zero) { return; }

            // Dash Cooldown?
            if (_dashCooldown) { return; }

            _dashDir = _worldSpaceInput;
            _pCombat.Cmd_InterruptCombat();

            _dashCooldown = true;

            // A dash started while Jumping or Falling becomes an air dash. It keeps the jump's
            // vertical push and replaces the forward push with 9.95.
            if (_currentMovementAction == MovementAction.Jumping || _currentMovementAction == MovementAction.Falling)
            {
                Set_MovementAction(MovementAction.JumpDashing);
                _jumpForwardForce = 9.95f;
            }
            else { Set_MovementAction(MovementAction.Dashing); }
            // The first call builds a new iterator, so it does not stop a DashEvent that is
            // already running.
            StopCoroutine(DashEvent());
            StartCoroutine(DashEvent());
        }
    }

    /// <summary>
    /// Timeline of a dash: the motion lasts dashTime, 0.45 s, then the state falls back. After
    /// another dashCoolDown, 0.65 s, dashing is allowed again, so the earliest re-dash is 1.1 s
    /// after the press.
    /// </summary>
    [ClientCallbackAttribute]
    private IEnumerator DashEvent()
    {
        if (!NetworkClient.active) { yield break; }

        yield return new WaitForSeconds(dashTime);
        if (_currentMovementAction == MovementAction.Dashing) { Set_MovementAction(MovementAction.Idle); }
        // JumpDashing goes back to Jumping; Set_MovementAction's special case plays Fall for it.
        if (_currentMovementAction == MovementAction.JumpDashing) { Set_MovementAction(MovementAction.Jumping); }

        yield return new WaitForSeconds(dashCoolDown);
        _dashCooldown = false;
    }
    #endregion

    #region Calculate Movement Methods
    private void Calculate_CoreMovement()
    {
        Vector3 _input;
        float horiz = InputControlManager.current.horiz_input;
        float vert = InputControlManager.current.vert_input;
        _input = new Vector3(horiz, 0, vert);

        // After more than 1 unit of air time, planar speed drops to 70%. At speed 25 with no
        // rev-up and a 0.016 s frame, the step is 0.4 on the ground and 0.28 in a long fall.
        if (_airTime > 1) { _input = (_movSpeed + _currentRevUpSpeed) * .7f * Time.deltaTime * _input.normalized; }
        else { _input = (_movSpeed + _currentRevUpSpeed) * Time.deltaTime * _input.normalized; }

        // Turns stick input into a camera-relative direction on the ground plane. Zeroing y keeps
        // steps level.
        _worldSpaceInput = Get_CamPlanarVector(_input, Vector3.up);
        _worldSpaceInput.y = 0;

        // In Chat
        if (_movementLockType != MovementLockType.None) { _worldSpaceInput = Vector3.zero; }
        if (_player._inChat) { _worldSpaceInput = Vector3.zero; }

        // Prevent From Going To Idle When Interuppted by dash
        if (_currentMovementAction == MovementAction.Dashing) { return; }
        if (_currentMovementAction == MovementAction.JumpDashing) { return; }
        if (_currentMovementAction == MovementAction.Jumping) { return; }
        if (_currentMovementAction == MovementAction.Falling) { return; }

        // Rev-up restarts from zero whenever input stops or the player is busy with another
        // action.
        if (_worldSpaceInput == Vector3.zero || _player._currentPlayerAction != PlayerAction.Idle) { _currentRevUpSpeed = 0f; }

        if (_worldSpaceInput != Vector3.zero)
        {
            Set_MovementAction(MovementAction.Moving);

            // The check comes before the add, so speed can pass _maxRevUpSpeed by up to one
            // frame's increment.
            if (_currentRevUpSpeed < _maxRevUpSpeed)
            { _currentRevUpSpeed += 1.15f * Time.deltaTime; }
        }
        else { if (RayGroundCheck()) { Set_MovementAction(MovementAction.Idle); } }
    }

    /// <summary>
    /// Rotates the input so its z maps to the camera's forward and its x to the camera's right,
    /// both flattened onto the plane normal to localUp. A camera looking along +z, tilted down,
    /// maps input (0,0,1) to (0,0,1).
    /// </summary>
    internal static Vector3 Get_CamPlanarVector(Vector3 input, Vector3 localUp)
    {
        Transform cam = CameraFunction._current._mainCamera.transform;
        Quaternion rotation = Quaternion.LookRotation(-localUp, cam.forward.normalized) * Quaternion.Euler(Vector3.right * -90);
        return (rotation * input);
    }

    /// <summary>
    /// Faces the player either along the camera yaw while direction lock is active, or along the
    /// movement input. Many states and flags skip it.
    /// </summary>
    private void Calculate_PlayerRotation()
    {
        if (_currentMovementAction == MovementAction.Idle || _currentMovementAction == MovementAction.Climbing) { return; }

        // Movement is locked
        if (_movementLockType != MovementLockType.None) { return; }

        // Dont rotate when target is in focus
        if (GetComponent<PlayerTargeting>()._targetedEntity) { return; }

        // Don't do while air attacking
        if (_pCombat._isAirAttacked) { return; }

        // Don't rotate when otherwise told
        if (!_isLookDirection) { return; }

        // Don't rotate if controls are locked (jumping)
        if (_lockControlMidair) { return; }

        // Check to see if toggle is assigned - rotation lock
        if (!InputControlManager.current.isLockDirectionToggled) { lockDirectionToggle = Input.GetKey(InputControlManager.current.lockDirection); }
        else { if (Input.GetKeyDown(InputControlManager.current.lockDirection)) { if (!lockDirectionToggle) { lockDirectionToggle = true; } else { lockDirectionToggle = false; } } }

        // Rotate Player
        if (lockDirectionToggle)
        { transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, CameraFunction._current._RotY, 0), 56.5f * Time.deltaTime); }
        else
        {
            if (_worldSpaceInput == Vector3.zero) { return; }
            // Quaternion.Lerp clamps t at 1, so the turn snaps fully at deltaTime 0.0177 s or more
            // and is about 94% at 60 fps.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(_worldSpaceInput), 56.5f * Time.deltaTime);
        }
    }

    /// <summary>
    /// Applies planar input, then either the jump forces or a constant ground-hugging push. A slope
    /// slide is added on top.
    /// </summary>
    private void Execute_PlayerMovement()
    {
        // Player States that include CC
        if (_currentMovementAction != MovementAction.Dashing && _currentMovementAction != MovementAction.JumpDashing && !_lockControlMidair) { _playerController.Move(_worldSpaceInput); }

        // If player is jump involved - then assign jump
        if (_currentMovementAction == MovementAction.Jumping || _currentMovementAction == MovementAction.JumpDashing)
        {
            Handle_JumpActivity();
        }
        else
        {
            //Force To Ground
            _playerController.Move(12.75f * Time.deltaTime * Vector3.down);

            // Extra push while on a slope: half the height times slopeForce per second, 4 units/s
            // for height 2 and slopeForce 4.
            if (OnSlope()) { _playerController.Move(Vector3.down * (_playerController.height / 2) * slopeForce * Time.deltaTime); }
        }

        // Handle Sliding On Slopes
        if (_isSlidingOnSlope)
        {
            // The normal's horizontal part points downhill and its y is flipped to push down. A
            // normal of (0.5, 0.866, 0) gives a step of (0.5, -0.866, 0) × 15.65 × deltaTime.
            _playerController.Move(_slideVelocity * Time.deltaTime * new Vector3(_hitPointNormal.x, -_hitPointNormal.y, _hitPointNormal.z));
        }
    }

    /// <summary>
    /// The upward push stays at _jumpForce each frame, while Handle_Gravity's step grows with
    /// _airTime. The arc comes from the two together.
    /// </summary>
    private void Handle_JumpActivity()
    {
        //Constantly ADD
        _playerController.Move(_jumpForce * Time.deltaTime * Vector3.up);

        //Add Forward Movement
        _playerController.Move(_jumpForwardForce * Time.deltaTime * transform.forward);

        //Stop Jump If Hitting Ceiling
        PhysicsScene myPhysics = gameObject.scene.GetPhysicsScene();

        // Ceiling if the last Move hit something above, or a 0.65-unit ray from 2.5 units above
        // the player's position hits something.
        bool ceiling = ((_playerController.collisionFlags & CollisionFlags.Above) != 0) || myPhysics.Raycast(transform.position + new Vector3(0, 2.5f, 0), Vector3.up, .65f, LayerMask.GetMask("Default", "Ground"));
        if (ceiling) { Reset_PlayerControllerParams(); }
    }

    private void Handle_AirTime()
    {
        // Clamps any negative _airTime to zero before it accumulates.
        if (_airTime <= 0) { _airTime = 0f; }

        // _airTime grows by gravMultiply per second while airborne and returns to 0 on ground.
        if (!RayGroundCheck()) { _airTime += gravMultiply * Time.deltaTime; }
        else { _airTime = 0f; }

        // After more than 1.5 of air time the state becomes Falling, except during an air dash.
        // Set_MovementAction ignores this while Jumping or Climbing.
        if (_airTime > 1.5f && _currentMovementAction != MovementAction.JumpDashing) { Set_MovementAction(MovementAction.Falling); }
    }
    #endregion

    #region Handle Jump
    private void Handle_JumpInit()
    {
        //Jump Force (Core)
        float _force = _standardJumpForce;
        if (_pWater._isInWater)
        {
            //Cannot Jump If Can't Swim Up
            if (!_pWater._canSwimUp && _currentMovementAction == MovementAction.Jumping) { return; }

            // A long-airborne swim jump adds 2.45, so the standard 20 becomes 22.45.
            if (_airTime > 1.5f && (_currentMovementAction == MovementAction.Jumping || _currentMovementAction == MovementAction.Falling))
            {
                _force += 2.45f;

                //Special VFX and Anim
                _pVisual.Cmd_CrossFadeAnim("SwimJump", 0.05f, 0);
            }
        }

        //Add Forward Speed If Directional Input
        if (_worldSpaceInput == Vector3.zero) { Init_Jump(_force, 0, 0); }
        else { Init_Jump(_force, 1.65f, 0f); }
    }
    #endregion
}
