/*
 * Builds the player's race model once the synced appearance names a race, then drives the model's
 * animator and rotation every frame. Update keeps calling Create_RaceModel until the model can be
 * built. Creation copies the appearance onto the model, points its animation event receiver at
 * this player's components and shows gear that is already equipped. Animator speed combines a
 * network-set playback speed with an additive movement modifier, and client RPCs set a flag that
 * stops the model's rotation from easing back.
 */
using UnityEngine;
using Mirror;

/// <summary>
/// Builds the player's race model from the synced appearance and plays its animations and effects.
/// Animation requests go client -> server -> every client, as Cmd -> Rpc -> Local.
/// </summary>
public class PlayerVisual : NetworkBehaviour
{
    private PlayerMove _pMove;
    private PlayerEquipment _pEquipment;
    private Animator _raceAnimator;

    [Header("Race Model")]
    [SyncVar] public PlayerAppearanceStruct _playerAppearanceStruct;
    public PlayerRaceModel _playerRaceModel = null;
    public RenderModify _raceModelRenderMod = null;
    public ModelRotater _raceModelRotater = null;

    [Header("Animation")]
    public float _movementAnimSpeedMod = 1f;
    public float _currentAnimIterationBuffer = 0f;
    public bool _preventRotationLerp = false;
    /// <summary>
    /// Last speed set through Rpc_SetPlaybackSpeed; Update reapplies it every frame, so any other
    /// change to the animator's speed lasts one frame at most.
    /// </summary>
    private float _playbackSpeed = 1f;

    [Header("Effects")]
    public ParticleSystem _hurtCloudEffect = null;
    public ParticleSystem _knockbackCloudEffect = null;
    public ParticleSystem _waterEnterEffect = null;
    public ParticleSystem _waterExitEffect = null;
    public ParticleSystem _dashEffect = null;
    [Tooltip("One footstep effect per GroundMaterial.")]
    public ParticleSystem[] _footstepEffects = new ParticleSystem[0];

    void Awake()
    {
        _pMove = GetComponent<PlayerMove>();
        _pEquipment = GetComponent<PlayerEquipment>();
    }

    void Update()
    {
        // The model is made once the appearance (race tag) has arrived.
        if (!_playerRaceModel)
        {
            Create_RaceModel();
            return;
        }

        _currentAnimIterationBuffer += Time.deltaTime;
        if (!_raceAnimator) { return; }

        bool _isMoving = _pMove._currentMovementAction == MovementAction.Moving;
        // Example: a playback speed of 1, movement mod 0.8 and race multiplier 1.25 give 1.0 while
        // moving; when idle only the playback speed applies, so the movement mod never slows idle
        // clips.
        _raceAnimator.SetBool("_inMovement", _isMoving);
        // Movement clips play at the movement speed mod (water, movement conditions).
        _raceAnimator.speed = _isMoving ? _playbackSpeed * _movementAnimSpeedMod * _playerRaceModel._baseMovementMultiplier : _playbackSpeed;

        // Spins from animation events hold the model's rotation; otherwise it eases back to the player's.
        if (!_preventRotationLerp && _raceModelRotater)
        {
            Transform _rotT = _raceModelRotater.transform;
            // Quaternion.Lerp clamps its factor to 1, so at 60 frames a second each frame closes
            // about 26% of the gap (15.5 × 0.0167), and a frame longer than about 0.065 seconds
            // snaps straight to identity.
            _rotT.localRotation = Quaternion.Lerp(_rotT.localRotation, Quaternion.identity, 15.5f * Time.deltaTime);
        }
    }

    private void Create_RaceModel()
    {
        if (string.IsNullOrEmpty(_playerAppearanceStruct._setRaceTag) || !GameManager._current) { return; }

        ScriptablePlayerRace _race = GameManager._current.LocateRace(_playerAppearanceStruct._setRaceTag);
        // An unknown tag, a race without a model prefab, a missing tag or a missing GameManager
        // leaves the model unbuilt, and Update tries again on the next frame.
        if (!_race || !_race._raceModel) { return; }

        GameObject _model = Instantiate(_race._raceModel, transform);
        _model.transform.localPosition = Vector3.zero;
        _model.transform.localRotation = Quaternion.identity;
        _model.SetActive(true);

        _playerRaceModel = _model.GetComponent<PlayerRaceModel>();
        _playerRaceModel._scriptablePlayerRace = _race;
        _raceAnimator = _model.GetComponentInChildren<Animator>();

        _raceModelRenderMod = _model.GetComponent<RenderModify>();
        _raceModelRotater = _model.GetComponent<ModelRotater>();

        // The model's event receiver forwards animation events to this player's components.
        PlayerModelAnimManager _animManager = _model.GetComponentInChildren<PlayerModelAnimManager>(true);
        // The receiver is found even on an inactive child, and it must exist on the prefab because
        // its fields are set without a null check.
        _animManager._player = GetComponent<Player>();
        _animManager._pCombat = GetComponent<PlayerCombat>();
        _animManager._pVisual = this;
        _animManager._pSound = GetComponent<PlayerSound>();

        Apply_Appearance();

        // Gear equipped before the model existed is shown now.
        foreach (EquipData _equip in _pEquipment._equips)
        {
            if (_equip == null || !_equip._scriptableEquip) { continue; }
            // Each equipped armor is shown, but a weapon is shown only when its held item is not
            // the alt weapon; empty slots and slots without a scriptable equip are skipped.
            if (_equip._scriptableEquip is ScriptableArmor _armor) { _playerRaceModel.Apply_ArmorDisplay(_armor); }
            else if (_equip._scriptableEquip is ScriptableWeapon _weapon && _equip._heldItem != null && !_equip._heldItem._isAltWeapon) { _playerRaceModel.Apply_WeaponDisplay(_weapon); }
        }
        // Runs after the appearance and gear are applied, so it works on the finished model.
        _raceModelRenderMod.FindRenders();
    }

    /// <summary>
    /// Puts the appearance values on the race model, as the creation screen does for its display.
    /// </summary>
    private void Apply_Appearance()
    {
        PlayerAppearanceStruct _a = _playerAppearanceStruct;
        PlayerRaceModel _m = _playerRaceModel;

        _m._isCharacterCreationDisplay = false;
        _m._SetTextureIndex = _a._textureID;
        _m._SetEyeIndex = _a._eyeID;
        _m._SetMouthIndex = _a._mouthID;
        _m._SetHairIndex = _a._hairStyleID;
        _m._SetEarIndex = _a._earID;
        _m._SetTailIndex = _a._tailID;
        _m._SetMiscIndex = _a._miscID;
        _m._displayBoobs = _a._displayBoobs;

        _m._headWidth = _a._headWidth;
        _m._muzzleWeight = _a._muzzleWeight;
        _m._heightWeight = _a._heightWeight;
        _m._widthWeight = _a._widthWeight;
        _m._torsoWeight = _a._torsoWeight;
        _m._armWeight = _a._armWeight;
        _m._boobWeight = _a._boobWeight;
        _m._bellyWeight = _a._bellyWeight;
        _m._bottomWeight = _a._bottomWeight;

        _m._setSkinColorProfile = new ColorAdjustShader_Profile
        {
            _hue = _a._bodyColorHue,
            _brightness = _a._bodyColorBrightness,
            _contrast = _a._bodyColorContrast,
            _saturation = _a._bodyColorSaturation
        };
        _m._setHairStyleHue = _a._hairStyleHue;
        _m._setMiscHue = _a._miscHue;

        // Width scales the armature's X axis and height its Y axis.
        _m._armatureTransform.localScale = new Vector3(_a._widthWeight, _a._heightWeight, 1);
        _m._headBoneTransform.localScale = new Vector3(_a._headWidth, 1, 1);

        // Runs after every index, weight, color and scale above is set, so the display is built
        // from the complete appearance.
        _m.Apply_CharacterDisplay();
    }

    #region Animation
    /// <summary>
    /// Runs on the server and only relays the call, so every client crossfades with the same name,
    /// fade time and layer.
    /// </summary>
    [Command]
    public void Cmd_CrossFadeAnim(string _animName, float _animFadeTime, int _animLayer)
    {
        Rpc_CrossFadeAnim(_animName, _animFadeTime, _animLayer);
    }

    [ClientRpc]
    public void Rpc_CrossFadeAnim(string _animName, float _animFadeTime, int _animLayer)
    {
        Local_CrossFadeAnim(_animName, _animFadeTime, _animLayer);
    }

    public void Local_CrossFadeAnim(string _animName, float _animFadeTime, int _animLayer)
    {
        if (!_raceAnimator) { return; }

        _raceAnimator.CrossFade(_animName, _animFadeTime, _animLayer);
    }

    [Command]
    public void Cmd_SetPlaybackSpeed(float _speed)
    {
        Rpc_SetPlaybackSpeed(_speed);
    }

    [ClientRpc]
    public void Rpc_SetPlaybackSpeed(float _speed)
    {
        // Stored so that Update keeps this speed as the base on later frames, not only on the
        // current one.
        _playbackSpeed = _speed;
        if (_raceAnimator) { _raceAnimator.speed = _speed; }
    }

    public void Change_MovAnimSpeed(float _value)
    {
        // Additive, so each change must be paired with its opposite: 1 plus -0.3 gives 0.7, and
        // adding 0.3 later restores 1. The value is not clamped and can reach zero or below.
        _movementAnimSpeedMod += _value;
    }
    #endregion

    #region Model Rotation
    [ClientRpc]
    public void Rpc_PreventRotationLerp(float _time)
    {
        _preventRotationLerp = true;
        // Cancelling first means a later call restarts the timer: a call for 1 second followed
        // half a second later by a call for 2 seconds keeps the lerp off until 2.5 seconds.
        CancelInvoke("Reset_PreventRotationLerp");
        Invoke("Reset_PreventRotationLerp", _time);
    }

    private void Reset_PreventRotationLerp() => _preventRotationLerp = false;

    [ClientRpc]
    public void Rpc_RandomSpinPlayerModel(float _value)
    {
        if (!_raceModelRotater) { return; }

        // Sets the flag without a timer, so the spin holds until Rpc_ResetSpinPlayerModel or a
        // pending Reset_PreventRotationLerp clears it. Each axis gets its own random angle between
        // -value and value.
        _preventRotationLerp = true;
        _raceModelRotater.Alter_RotationValues(new Vector3(Random.Range(-_value, _value), Random.Range(-_value, _value), Random.Range(-_value, _value)));
    }

    [ClientRpc]
    public void Rpc_ResetSpinPlayerModel()
    {
        if (!_raceModelRotater) { return; }

        _preventRotationLerp = false;
        _raceModelRotater.Alter_RotationValues(Vector3.zero);
    }
    #endregion

    #region Effects
    public void Play_FootstepEffect(int _index)
    {
        _footstepEffects[_index].Play();
    }

    public void RenderPlayerModel(bool _render)
    {
        if (!_playerRaceModel) { return; }

        // Includes renderers on inactive children, so hidden parts get the flag too; before the
        // model exists, the call does nothing.
        foreach (Renderer _r in _playerRaceModel.GetComponentsInChildren<Renderer>(true)) { _r.enabled = _render; }
    }
    #endregion
}
