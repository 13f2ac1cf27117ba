/*
 * Moves the locally controlled player up and down ladders. Entering a trigger on the Ladder layer
 * attaches the player and freezes the climb animation. While attached, vertical input drives the
 * CharacterController each frame, the player turns to face the ladder, and the jump key detaches
 * with a jump. Leaving the trigger also detaches. A short buffer after a jump stops the trigger
 * from reattaching at once.
 */
using UnityEngine;
using Mirror;

public class PlayerClimbing : NetworkBehaviour {
    // PLAYER CLIMBING - HANDLES PLAYER CLIMBING LADDERS

    [Header("Climbing")]
    public bool _isClimbing = false;
    [SerializeField] float _climbSpeed = 9.85f;
    Transform _ladderParent = null;
    /// <summary>
    /// Set for 0.45 seconds after jumping off. It blocks both reattaching in OnTriggerEnter and a
    /// second jump, and Refresh_ClimbAttachBuffer clears it through Invoke.
    /// </summary>
    bool _climbAttachBuffer = false;
    /// <summary>
    /// Tracks whether the climb animation is playing, so playback commands are sent only when that
    /// changes rather than every frame.
    /// </summary>
    bool _isMoving = false;

    private Player _player;
    private PlayerMove _pMov;
    private PlayerVisual _pVisual;
    private CharacterController _playerController;

    void Awake() {
        _player = GetComponent<Player>();
        _pMov = GetComponent<PlayerMove>();
        _pVisual = GetComponent<PlayerVisual>();
        _playerController = GetComponent<CharacterController>();
    }

    void Update() => Handle_ClimbControl();
    void Refresh_ClimbAttachBuffer() => _climbAttachBuffer = false;

    #region [ SOURCES ]
    [ClientCallback]
    void Handle_ClimbControl() {
        if (!isLocalPlayer) {
            return;
        }

        if (_player._inChat) {
            return;
        }

        if (!_isClimbing) {
            return;
        }

        float _vInput = InputControlManager.current.vert_input;
        if (_vInput > 0f) {
            _playerController.Move(new Vector3(0f, (_vInput * _climbSpeed * Time.deltaTime), 0f));
        } else {
            // Zero and downward input land here, and descending is 2.5 times faster: input -1 with
            // speed 9.85 moves about 24.6 units per second down.
            _playerController.Move(new Vector3(0f, (_vInput * _climbSpeed * 2.5f * Time.deltaTime), 0f));
        }

        // climbing animations
        if (_vInput == 0f) {   // no input
            if (_isMoving) {
                _pVisual.Cmd_SetPlaybackSpeed(0f);
                _isMoving = false;
            }
        } else {
            // Only upward input starts the animation, so climbing down from a standstill keeps the
            // frozen pose.
            if (!_isMoving && _vInput > 0f) {
                _pVisual.Cmd_SetPlaybackSpeed(1f);
                _pVisual.Cmd_CrossFadeAnim("Climb", 0f, 0);
                _isMoving = true;
            }
        }
        // climbing animations

        if (_ladderParent) {
            Vector3 _direct = _ladderParent.position - transform.position;
            // Flattened so the player turns only around the vertical axis.
            _direct.y = 0f;
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(_direct), 16.5f * Time.deltaTime);
            // Matches only when the flags are exactly Above, not Above combined with side or below
            // contact.
            if (_playerController.collisionFlags == CollisionFlags.Above) { // run this when colliding above
                _playerController.Move(_direct * 20.5f * Time.deltaTime);   // push player towards the ladder
            }
        }

        if (Input.GetKeyDown(InputControlManager.current.jump) && !_climbAttachBuffer) {
            _isClimbing = false;
            _ladderParent = null;
            _pMov.Init_Jump(15.5f, -3.5f, 45f);
            _pVisual.Cmd_SetPlaybackSpeed(1f);
            _pVisual.Cmd_CrossFadeAnim("Jump", 0f, 0);
            _climbAttachBuffer = true;
            Invoke(nameof(Refresh_ClimbAttachBuffer), 0.45f);
        }
    }

    [ClientCallback]
    void OnTriggerEnter(Collider other) {
        if (_isClimbing) {
            return;
        }
        // ladder collision detection
        if (other.gameObject.layer == LayerMask.NameToLayer("Ladder")) {
            if (_climbAttachBuffer) {
                return;
            }
            _isClimbing = true;
            _ladderParent = other.gameObject.transform;
            _pVisual.Cmd_CrossFadeAnim("Climb", 0f, 0);
            // Speed 0 holds the climb pose until upward input restarts it.
            _pVisual.Cmd_SetPlaybackSpeed(0f);
        }
    }

    [ClientCallback]
    void OnTriggerExit(Collider other) {
        if (!_isClimbing) {
            return;
        }
        // EXIT - ladder collision detection
        if (other.gameObject.layer == LayerMask.NameToLayer("Ladder")) {
            _isClimbing = false;
            _ladderParent = null;
            _pVisual.Cmd_SetPlaybackSpeed(1f);
            _pVisual.Cmd_CrossFadeAnim("Jump", 0f, 0);
        }
    }
    #endregion
}
