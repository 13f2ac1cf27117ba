/*
 * Tracks whether the player is inside a trigger on the Water layer and applies the side effects of
 * entering and leaving it. Unity's trigger callbacks switch _isInWater and adjust PlayerVisual's
 * animation speed and effects and PlayerSound's clips. Update ramps PlayerMove's underwater
 * gravity modifier and the swim-up gate each frame. Water triggers are ignored while the player is
 * buffering, and until a short load buffer after spawn has run out.
 */
using UnityEngine;
using Mirror;
using TMPro;
using UnityEngine.UI;

public class PlayerWater : MonoBehaviour
{
    private Player _player;
    private PlayerMove _pMove;
    private PlayerVisual _pVisual;
    private PlayerSound _pSound;

    [Header("Player Water")]
    [SerializeField] private float _currentLoadBuffer = 0.65f;
    public bool _isInWater = false;
    public bool _canSwimUp = false;
    private float _allowSwimUpBuffer = 0f;

    private void Awake()
    {
        _player = GetComponentInParent<Player>();
        _pMove = GetComponentInParent<PlayerMove>();
        _pVisual = GetComponentInParent<PlayerVisual>();
        _pSound = GetComponentInParent<PlayerSound>();
    }

    private void Update()
    {
        Handle_UnderwaterGravity();
        Handle_LoadBuffer();
    }
    private void Handle_UnderwaterGravity()
    {
        if (!_isInWater)
        {
            _canSwimUp = false;
            _allowSwimUpBuffer = 0f;
            return;
        }

        // The gate opens after about 0.42 seconds in water, because the buffer grows 0.12 per
        // second toward 0.05 and is reset to zero on leaving.
        _canSwimUp = _allowSwimUpBuffer >= 0.05f;

        if (_allowSwimUpBuffer < 0.05f)
        {
            _allowSwimUpBuffer += (0.12f * Time.deltaTime);
        }

        // Starting from 0, the modifier takes about 0.63 seconds to pass -0.075 and may end one
        // frame's step below it; OnTriggerExit can reset it to 0.
        if (_pMove._underwaterGravityScaleMod > -0.075f)
        {
            _pMove._underwaterGravityScaleMod -= (0.12f * Time.deltaTime);
        }
    }
    private void Handle_LoadBuffer()
    {
        if (_player._bufferingStatus) { return; }

        if (_currentLoadBuffer > 0f)
        {
            _currentLoadBuffer -= Time.deltaTime;
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer != LayerMask.NameToLayer("Water")) { return; }
        if (_player._bufferingStatus) { return; }
        if (_currentLoadBuffer > 0f) { return; }
        if (_isInWater) { return; }

        _pVisual._waterEnterEffect.Play();
        _pVisual._waterExitEffect.Stop();
        // Enter subtracts 0.55 and exit adds it back, so the two paths must stay paired; the
        // _isInWater checks keep a second enter or exit from doubling the change.
        _pVisual._movementAnimSpeedMod -= 0.55f;
        _isInWater = true;

        _pSound._aSrcGeneral.PlayOneShot(_pSound._waterEnter, 0.45f);
    }
    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.layer != LayerMask.NameToLayer("Water")) { return; }
        if (_currentLoadBuffer > 0f) { return; }
        if (_player._bufferingStatus) { return; }

        if (_pMove.isLocalPlayer)
        {
            _pMove._currentRevUpSpeed = -3.5f;
        }

        // Also set here, with the enter slowdown, so a player who starts inside water (or is still
        // in a second, overlapping water) counts as in water once the load buffer runs out.
        if (!_isInWater) { _pVisual._movementAnimSpeedMod -= 0.55f; _isInWater = true; }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer != LayerMask.NameToLayer("Water")) { return; }
        if (_player._bufferingStatus) { return; }
        if (_currentLoadBuffer > 0f) { return; }
        if (!_isInWater) { return; }

        _pVisual._waterExitEffect.Play();
        _pVisual._movementAnimSpeedMod += 0.55f;

        _pSound._aSrcGeneral.PlayOneShot(_pSound._waterExit, 0.45f);

        if (_pMove.isLocalPlayer && _pMove._currentRevUpSpeed < 0f)
        {
            _pMove._underwaterGravityScaleMod = 0f;
            _pMove._currentRevUpSpeed = 0f;
            _pMove._airTime = 0f;
        }

        _isInWater = false;
    }
}
