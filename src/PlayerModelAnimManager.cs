/*
 * Links a player model to its combat, visual, sound and race-model components so that short calls
 * with an index or value can show weapons, time melee hitboxes, spin the model and play effects
 * and sounds. The race model is looked up in Awake. Start then picks the sheathed dagger mesh and
 * registers every weapon and shield renderer with the parent RenderModify, so that step must
 * finish before any show or hide call. Hitbox enabling, the once-per-attack Z roll and
 * Init_ResetAllHitboxes share the _isRandomRotated flag and the combat hitboxes, and the reset
 * clears both.
 */
using UnityEngine;
using System.Collections;

public class PlayerModelAnimManager : MonoBehaviour 
{
    [HideInInspector] public Player _player;
    [HideInInspector] public PlayerCombat _pCombat;
    [HideInInspector] public PlayerVisual _pVisual;
    [HideInInspector] public PlayerSound _pSound;
    /// <summary>
    /// Taken from the parent hierarchy in Awake; eye, mouth, tail and footstep-pitch code all read
    /// it, so a model without a PlayerRaceModel above it fails in those calls.
    /// </summary>
    PlayerRaceModel _raceModel;

    [Header("Weapon Display")]
    public MeshRenderer[] _sheathedWeaponRenders;
    public MeshRenderer[] _unsheathedWeaponRenders;

    public GameObject _sheathedDagger_skinny;
    public GameObject _sheathedDagger_med;
    public GameObject _sheathedDagger_fat;

    [Header("Shield Display")]
    public MeshRenderer _sheathedShieldRender;
    public MeshRenderer _unsheathedShieldRender;

    [Header("Magic Weapon Charge Effect")]
    public ParticleSystem[] _scepterChargeEffects = new ParticleSystem[2];


    //Events
    void Awake()
    {
        _raceModel = GetComponentInParent<PlayerRaceModel>();
    }


    /// <summary>
    /// Order matters here: slot 0 of _sheathedWeaponRenders must hold the chosen dagger before the
    /// renderers are registered, or the wrong dagger mesh would be handed to RenderModify.
    /// </summary>
    void Start()
    {
        Init_LightMeleeVisualSetting();
        Apply_WeaponMeshesToRenderModifier();
    }


    //Weapon Effects - General

    bool _isRandomRotated = false;

    public void Set_TailMovementCondition()
    {
        // Looks up the tail at the race model's current tail index and cross-fades the Animator
        // found on it or its parents to "Move" over 0.5 seconds.
        if (_raceModel._tailDisplays[_raceModel._SetTailIndex].transform.parent.gameObject == null) { return; }

        _raceModel._tailDisplays[_raceModel._SetTailIndex].GetComponentInParent<Animator>().CrossFade("Move", 0.5f);
    }


    /// <summary>
    /// Turns all three dagger objects off, then puts one dagger's renderer into slot 0 by
    /// _bottomWeight: -20 or less gives skinny, above -20 and below 90 gives medium, 90 or more
    /// gives fat; for example 45 selects medium. The three ranges do not overlap, so exactly one
    /// branch runs.
    /// </summary>
    void Init_LightMeleeVisualSetting()
    {
        _sheathedDagger_skinny.SetActive(false);
        _sheathedDagger_med.SetActive(false);
        _sheathedDagger_fat.SetActive(false);

        // With no PlayerVisual, slot 0 keeps whatever renderer it already held.
        if (!_pVisual) { return; }

        if (_pVisual._playerAppearanceStruct._bottomWeight <= -20)
        {
            _sheathedDagger_med.SetActive(false);
            _sheathedDagger_fat.SetActive(false);

            _sheathedWeaponRenders[0] = _sheathedDagger_skinny.GetComponent<MeshRenderer>();
        }

        if (_pVisual._playerAppearanceStruct._bottomWeight > -20 && _pVisual._playerAppearanceStruct._bottomWeight < 90)
        {
            _sheathedDagger_skinny.SetActive(false);
            _sheathedDagger_fat.SetActive(false);

            _sheathedWeaponRenders[0] = _sheathedDagger_med.GetComponent<MeshRenderer>();
        }

        if (_pVisual._playerAppearanceStruct._bottomWeight >= 90)
        {
            _sheathedDagger_skinny.SetActive(false);
            _sheathedDagger_med.SetActive(false);

            _sheathedWeaponRenders[0] = _sheathedDagger_fat.GetComponent<MeshRenderer>();
        }
    }


    /// <summary>
    /// Adds every sheathed and unsheathed weapon renderer, then both shield renderers, to
    /// RenderModify's dynamic list; weapon objects are also switched off, so no weapon shows until
    /// a Show_ call, while the shields keep their active state.
    /// </summary>
    void Apply_WeaponMeshesToRenderModifier()
    {
        RenderModify _renderModify = GetComponentInParent<RenderModify>();

        foreach (MeshRenderer _weaponRender in _sheathedWeaponRenders)
        {
            _renderModify._dynamicObjRenders.Add(_weaponRender);

            _weaponRender.gameObject.SetActive(false);
        }

        foreach (MeshRenderer _weaponRender in _unsheathedWeaponRenders)
        {
            _renderModify._dynamicObjRenders.Add(_weaponRender);

            _weaponRender.gameObject.SetActive(false);
        }

        _renderModify._dynamicObjRenders.Add(_sheathedShieldRender);
        _renderModify._dynamicObjRenders.Add(_unsheathedShieldRender);
    }

    /// <summary>
    /// Hides every sheathed weapon first, so at most one is visible; an index outside the array
    /// throws after the others are already hidden.
    /// </summary>
    public void Show_SheathedWeaponRender(int _index)
    {
        foreach (MeshRenderer _weaponRender in _sheathedWeaponRenders)
        {
            _weaponRender.gameObject.SetActive(false);
        }

        _sheathedWeaponRenders[_index].gameObject.SetActive(true);
    }

    public void Hide_SheathedWeaponRenders()
    {
        foreach (MeshRenderer _weaponRender in _sheathedWeaponRenders)
        {
            _weaponRender.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same pattern as the sheathed version, for the drawn weapon set.
    /// </summary>
    public void Show_UnsheathedWeaponRender(int _index)
    {
        foreach (MeshRenderer _weaponRender in _unsheathedWeaponRenders)
        {
            _weaponRender.gameObject.SetActive(false);
        }

        _unsheathedWeaponRenders[_index].gameObject.SetActive(true);
    }

    public void Hide_UnsheathedWeaponRenders()
    {
        foreach (MeshRenderer _weaponRender in _unsheathedWeaponRenders)
        {
            _weaponRender.gameObject.SetActive(false);
        }
    }



    //Melee
    public void Init_RangedWeaponAttack(int _swingState)
    {
        _pCombat.Init_ShootProjectile(_swingState);
    }


    /// <summary>
    /// Stopping the string-started coroutine before starting it again restarts the timer, so a new
    /// hit call extends the window to a full _hitboxTime instead of closing early from an older
    /// call.
    /// </summary>
    public void Init_HitboxCollider()
    {
        _pCombat._meleeHitBox.enabled = true;

        StopCoroutine("Reset_Hitboxes");
        StartCoroutine("Reset_Hitboxes");
    }

    /// <summary>
    /// The air-attack sound plays only when the jump hitbox was off, so repeated calls during one
    /// jump do not stack it; the eye expression and _isAirAttacked are set every time.
    /// </summary>
    public void Init_JumpHitboxCollider()
    {
        if (!_pCombat._meleeJumpHitBox.enabled)
        {
            _pCombat._meleeJumpHitBox.enabled = true;

            if (_pSound._aSrcGeneral.enabled)
            {
                _pSound._aSrcGeneral.PlayOneShot(_pSound._airAttackInitSound, 0.45f);
            }
        }

        _pVisual._playerRaceModel.Set_EyeCondition(EyeCondition.Pissed, 2.75f);
        _pCombat._isAirAttacked = true;
    }

    IEnumerator Reset_Hitboxes()
    {
        // Reads _hitboxTime from the current weapon type when the wait begins, so a weapon swap
        // during the wait does not change its length.
        yield return new WaitForSeconds(_pCombat._scriptableWeaponType._hitboxTime);

        Init_ResetAllHitboxes();
    }

    /// <summary>
    /// Also clears _isRandomRotated, which lets the next Set_ZRotation roll a new direction.
    /// </summary>
    public void Init_ResetAllHitboxes()
    {
        _pCombat._meleeHitBox.enabled = false;
        _pCombat._meleeJumpHitBox.enabled = false;
        _pCombat._isAirAttacked = false;

        _isRandomRotated = false;
    }

    /// <summary>
    /// Setting _preventRotationLerp keeps the visual code from easing the rotation back until
    /// Reset_Spin clears it.
    /// </summary>
    public void Init_VerticalSpin(float _value)
    {
        _pVisual._raceModelRotater.Alter_RotationValues(new Vector3(_value, 0, 0));
        _pVisual._preventRotationLerp = true;
    }

    public void Init_HoriztonalSpin(float _value)
    {
        _pVisual._raceModelRotater.Alter_RotationValues(new Vector3(0, _value, 0));
        _pVisual._preventRotationLerp = true;
    }

    public void Init_IFrameTime(float _value)
    {
        _player.Set_IFrame(_value);
    }


    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so _random is 1 or 2 with even
    /// odds; a value of 30 becomes 30 or -30. The roll and the rotation happen only once until
    /// Init_ResetAllHitboxes clears the flag.
    /// </summary>
    public void Set_ZRotation(float _value)
    {
        if (_isRandomRotated == false)
        {
            int _random = Random.Range(1, 3);

            if (_random == 2)
            {
                _value *= -1;
            }

            _pVisual._raceModelRotater.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, _value));
            _pVisual._preventRotationLerp = true;
        }

        _isRandomRotated = true;
    }

    public void Reset_Spin()
    {
        _pVisual._preventRotationLerp = false;

        // Only the server instance sends the spin-reset RPC; other instances clear only their
        // local flag.
        if (_pVisual.isServer)
        {
            _pVisual.Rpc_ResetSpinPlayerModel();
        }
    }

    public void Set_WeaponForce(int _index)
    {
        // Copies one force entry from the equipped weapon onto the melee hitbox's DamageCollider;
        // the index must be within _weaponForces.
        _pCombat._meleeHitBox.GetComponent<DamageCollider>()._damageForce = _pCombat._equippedWeapon._weaponForces[_index];
    }

    /// <summary>
    /// Swing one stops both charge particle systems, swing two starts the first and swing three the
    /// second, which builds the effect up over a combo; any other SwingState leaves them unchanged.
    /// </summary>
    public void Init_ChargeEffect(SwingState _value)
    {
        switch (_value)
        {
            case SwingState.Swing_One:
                _scepterChargeEffects[0].Stop();
                _scepterChargeEffects[1].Stop();
                break;

            case SwingState.Swing_Two:
                _scepterChargeEffects[0].Play();
                break;

            case SwingState.Swing_Three:
                _scepterChargeEffects[1].Play();
                break;
        }
    }

    public void PlayDashEffect()
    {
        // No dash effect while the player's PlayerWater reports being in water.
        if (_player.GetComponentInChildren<PlayerWater>()._isInWater) { return; }

        _pVisual._dashEffect.gameObject.SetActive(true);
    }

    public void PlayKnockbackCloudEffect()
    {
        _pVisual._knockbackCloudEffect.Play();
    }

    //General
    public void PlaySound(int _index)
    {
        // Guards run in this order: no player, buffering, or a disabled general audio source each
        // skip the sound.
        if (!_player) { return; }

        if (_player._bufferingStatus) { return; }

        if (_pSound._aSrcGeneral.enabled == false) { return; }

        _pSound._aSrcGeneral.PlayOneShot(_pSound._generalSounds[_index], 0.65f);
    }

    public void PlayWeaponSwingSound()
    {
        if (!_player) { return; }

        if (_player._bufferingStatus) { return; }

        if (_pSound._aSrcGeneral.enabled == false) { return; }

        // A weapon type without a swing clip logs a warning and plays nothing.
        ScriptableWeaponType _weaponType = _pCombat._scriptableWeaponType;

        if (_weaponType._swingSfx)
        {
            _pSound._aSrcGeneral.PlayOneShot(_weaponType._swingSfx, 0.45f);
        }
        else
        {
            Debug.LogWarning("Cannot find weapon swing sound in weapon type. Check that.");
        }
    }

    public void PlayWeaponTakeOutSound()
    {
        if (!_player) { return; }

        if (_player._bufferingStatus) { return; }

        if (_pSound._aSrcGeneral.enabled == false) { return; }

        ScriptableWeaponType _weaponType = _pCombat._scriptableWeaponType;

        if (_weaponType._unsheatheSfx)
        {
            _pSound._aSrcGeneral.PlayOneShot(_weaponType._unsheatheSfx, 0.45f);
        }
        else
        {
            Debug.LogWarning("Cannot find weapon take out sound in weapon type. Check that.");
        }

    }

    public void PlayFootstep()
    {
        if (!_player) { return; }

        if (_player._bufferingStatus) { return; }

        // Uses this scene's own physics scene, so the cast only hits colliders in the same scene
        // as the model.
        PhysicsScene _physics = gameObject.scene.GetPhysicsScene();
        PlayerMove _pMove = GetComponentInParent<PlayerMove>();

        // Footsteps are skipped under any movement lock or when the mover's ground ray finds
        // nothing.
        if (_pMove._movementLockType != MovementLockType.None) { return; }

        if (!_pMove.RayGroundCheck()) { return; }

        Vector3 _downwardRayPos = transform.position; _downwardRayPos.y = transform.position.y + 3.5f;
        // Starts the sphere cast 3.5 units above the model and casts straight down with no
        // distance limit, hitting only the Ground and Water layers.
        _physics.SphereCast(_downwardRayPos, 0.3f, Vector3.down, out RaycastHit _groundHit, Mathf.Infinity, LayerMask.GetMask("Ground", "Water"));
        _pSound._aSrcFootstep.pitch = _raceModel._scriptablePlayerRace._footstepPitch + Random.Range(-0.0946982f, 0.0945692f); // get pitch from scriptable race info + randomized value

        // The pitch is set even when the cast hits nothing and no step plays.
        if (!_groundHit.collider) { return; }

        // Water takes precedence over the surface's GroundType.
        if (_player.GetComponentInChildren<PlayerWater>()._isInWater)
        {
            _pSound._aSrcFootstep.PlayOneShot(_pSound._waterWalkStep, 1);
        }
        else if (_groundHit.collider.gameObject.GetComponent<GroundType>())
        {
            GroundType _groundType = _groundHit.collider.gameObject.GetComponent<GroundType>();

            // Only this branch checks whether the footstep audio source is enabled.
            if (_pSound._aSrcFootstep.enabled == false) { return; }

            _pSound._aSrcFootstep.PlayOneShot(_pSound._footstepSounds[(int)_groundType.groundMaterial], 1); //Play sounds based on the enum of groundmaterial. groundmaterial enums' number and the foostepsound won't sync up, please sync them up manually.
            _pVisual.Play_FootstepEffect((int)_groundType.groundMaterial);
        }
        else
        {
            // Surfaces without a GroundType fall back to the Basic sound and effect.
            _pSound._aSrcFootstep.PlayOneShot(_pSound._footstepSounds[(int)GroundMaterial.Basic], 1);
            _pVisual.Play_FootstepEffect((int)GroundMaterial.Basic);
        }
    }


    public void Init_EyeCondition(int _index)
    {
        // An expression marked infinite is not overridden by these short 1.25-second changes.
        if (_raceModel._eyeConditionIsInfinite) { return; }

        // The int is cast through byte, so it wraps modulo 256; for example 257 becomes 1 before
        // conversion to EyeCondition.
        _raceModel.Set_EyeCondition((EyeCondition)(byte)_index, 1.25f);
    }

    public void Init_MouthCondition(int _index)
    {
        if (_raceModel._mouthConditionIsInfinite) { return; }

        // Same byte wrap and 1.25-second duration as the eye version.
        _raceModel.Set_MouthCondition((MouthCondition)(byte)_index, 1.25f);
    }


}
