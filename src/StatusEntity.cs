/*
 * Tracks the health and mana of a networked player or creep and reacts to hits. Awake decides
 * which kind the object is, and that choice steers every later step: server-side code clamps
 * values, triggers death and regenerates player mana, while TakeDamage routes hits to a player or
 * creep handler. Those handlers lower health, scale knockback by share of health lost and hit
 * weight, and send effects and sounds to clients through RPCs. The synced health value drives
 * client hooks for float text and creep hurt or death reactions, and LateUpdate draws a health bar
 * for other entities in the local player's scene. Timed conditions tick every frame, and the
 * server removes expired ones from the synced list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mirror;

public partial class StatusEntity : NetworkBehaviour, ITakeDamage
{
    /// <summary>
    /// Set in Awake when a Player component sits on the same object. It is the player flag
    /// throughout, so player branches run only when it is non-null.
    /// </summary>
    [HideInInspector] public Player _isPlayer;
    /// <summary>
    /// Set in Awake from a Creep component. Creep branches test it independently of _isPlayer, so
    /// an object holding both components would run both branches.
    /// </summary>
    [HideInInspector] public Creep _isCreep;

    /// <summary>
    /// Assigned only for players, so only player paths read it.
    /// </summary>
    PlayerStats _pStats;

    /// <summary>
    /// Synced from server to clients, and each change runs OnHealthChange on clients. Server code
    /// writes it directly or through Change_Health.
    /// </summary>
    [Header("Status Entity Params")]
    [SyncVar(hook = (nameof(OnHealthChange)))] public int _currentHealth = 0;
    /// <summary>
    /// Synced like health, but its hook has an empty body.
    /// </summary>
    [SyncVar(hook = (nameof(OnManaChange)))] public int _currentMana = 0;
    /// <summary>
    /// Seconds accumulated toward the next +1 mana. It resets to zero after each point and whenever
    /// regen is blocked.
    /// </summary>
    float _currentManaRegenRate = 0f;
    float _currentHealthRegenRate = 0f;
    /// <summary>
    /// Delay counters zeroed by Change_Health and Change_Mana. The mana counter must reach 7.5 s
    /// before mana regen resumes.
    /// </summary>
    float _regenHealthBuffer = 0f;
    float _regenManaBuffer = 0f;
    /// <summary>
    /// Last ratio pushed to the health bar's fill image.
    /// </summary>
    float _healthFillAmount = 0f;

    #region -- Mirror Hooks
    /// <summary>
    /// Runs on clients when synced health changes. A drop shows the amount lost as float text. For
    /// creeps on pure clients, a drop also replays the hurt and death reactions that the server
    /// already ran in Creep_TakeDamage, and the host is excluded so they don't run twice there.
    /// </summary>
    void OnHealthChange(int oldValue, int newValue)
    {
        if (_isPlayer)
        {
            if (newValue < oldValue)
            {
                Spawn_OnHitFloatText(FloatTextColor.PlayerTakeDamage, oldValue, newValue);
            }
        }

        if (_isCreep)
        {
            // Read only for its _RefreshScale flag in the spawn-effect check below.
            RenderModify _mod = _isCreep.GetComponent<RenderModify>();

            if (newValue < oldValue)
            {
                if (isClientOnly)
                {
                    _isCreep.BaseCreep_OnHurt();
                    _isCreep._creepBehavior.Behavior_OnHurt();

                    // Creep_TakeDamage lets health go below zero, so any lethal hit also plays the
                    // death on this client.
                    if (newValue <= 0)
                    {
                        _isCreep.BaseCreep_OnDeath();
                    }
                }

                Spawn_OnHitFloatText(FloatTextColor.Damage, oldValue, newValue);
            }

            // Reaching full health, for example when Creep_ServerParams resets a respawning creep
            // to max, plays the spawn-in effect unless the RenderModify is refreshing its scale.
            if (newValue >= _isCreep._MaxHealth && !_mod._RefreshScale)
            {
                // spawn effect
                _isCreep.SpawnInEffect();
            }
        }
    }

    void OnManaChange(int oldValue, int newValue)
    {

    }
    #endregion


    #region -- Unity Events
    /// <summary>
    /// Works out which kind of entity this is. Later code branches on these references rather than
    /// on type checks.
    /// </summary>
    void Awake()
    {
        if (gameObject.TryGetComponent(out Player _p))
        {
            _isPlayer = _p;
            _pStats = GetComponent<PlayerStats>();
        }

        if (gameObject.TryGetComponent(out Creep _c))
        {
            _isCreep = _c;
        }
    }

    /// <summary>
    /// Subscribes first, then replays each entry already in the synced list as an add, so
    /// conditions present at spawn are handled the same way as later additions.
    /// </summary>
    void Start()
    {
        _syncConditions.Callback += OnConditionsUpdated;

        for (int _i = 0; _i < _syncConditions.Count; _i++)
        {
            OnConditionsUpdated(SyncList<string>.Operation.OP_ADD, _i, string.Empty, _syncConditions[_i]);
        }
    }

    /// <summary>
    /// Runs on every instance. Server-only work is guarded inside Handle_ServerParams, while
    /// condition timers tick on both server and clients.
    /// </summary>
    void Update()
    {
        Handle_ServerParams();
        Handle_AppliedConditions();
    }
    #endregion


    #region -- Servers
    #region -- Server Params
    /// <summary>
    /// Mirror's ServerCallback already returns early when no server is active, and the explicit
    /// check repeats that guard.
    /// </summary>
    [ServerCallback]
    private void Handle_ServerParams()
    {
        if (!NetworkServer.active) { return; }

        // On a host, pressing N refills the local player's health to its max stat.
        if (isLocalPlayer)
        {
            if (Input.GetKeyDown(KeyCode.N))
            {
                _currentHealth = _pStats._statStruct._maxHealth;
            }
        }


        // Always check
        if (_currentMana <= 0)
        {
            // Mana is floored at zero here for both kinds, while the per-kind functions below only
            // cap the top.
            _currentMana = 0;
        }

        if (_isPlayer)
        {
            Player_ServerParams();
        }

        if (_isCreep)
        {
            Creep_ServerParams();
        }
    }


    /// <summary>
    /// Server-only setter used after damage. Besides writing health, it blocks health regen and
    /// restarts its delay counter.
    /// </summary>
    [ServerCallback]
    public void Change_Health(int _value)
    {
        if (!NetworkServer.active) { return; }
        _currentHealth = _value;
        _canRegenHealth = false;
        _regenHealthBuffer = 0f;
    }

    /// <summary>
    /// Any direct change to mana makes mana regen wait another 7.5 s before Player_ServerParams
    /// resumes ticking.
    /// </summary>
    [ServerCallback]
    public void Change_Mana(int _value)
    {
        if (!NetworkServer.active) { return; }
        _currentMana = _value;
        _canRegenMana = false;
        _regenManaBuffer = 0f;
    }
    #endregion

    #region -- Update Healthbar
    /// <summary>
    /// Runs after Update, so the bar reads health values already settled this frame.
    /// </summary>
    private void LateUpdate() => Handle_HealthBar();

    [ClientCallback]
    private void Handle_HealthBar()
    {
        // Skips the frame until a client is active and a GameManager, the local player and a bar
        // object all exist.
        if (!NetworkClient.active) { return; }

        if (!GameManager._current) { return; }
        if (!Player._mainPlayer) { return; }
        if (!_healthBarObject) { return; }

        // Bars of entities in a different scene from the local player are hidden.
        if (gameObject.scene != Player._mainPlayer.gameObject.scene)
        {
            // Reset to show player in other scene is not visible
            _healthBarObject.SetActive(false);
            return;
        }

        int _maxHealth = 0;

        if (_isPlayer)
        {
            // The local player's own bar is hidden, while other players use their max-health stat.
            if (isLocalPlayer)
            {
                _healthBarObject.SetActive(false);
            }
            else _maxHealth = _pStats._statStruct._maxHealth;
        }

        if (_isCreep)
        {
            // Creeps without script data keep _maxHealth at 0.
            if (_isCreep._scriptCreep)
            {
                _maxHealth = _isCreep._MaxHealth;

                // The bar is hidden when the creep data disables it or the creep is dead.
                // Otherwise its height and size are copied from the creep data every frame.
                if (!_isCreep._scriptCreep._showHealthBar || _currentHealth <= 0)
                {
                    _healthBarObject.SetActive(false);
                    return;
                }
                else
                {
                    Transform _tr = _healthBarObject.transform;

                    _tr.localPosition = new Vector3(_tr.localPosition.x, _isCreep._scriptCreep._healthBarYPosition, _tr.localPosition.z);
                    _tr.localScale = _isCreep._scriptCreep._healthBarSize;
                }
            }
        }


        // A bar shows only while the entity is damaged but alive, so entities at full health show
        // none.
        if (_currentHealth >= _maxHealth || _currentHealth <= 0)
        {
            _healthBarObject.SetActive(false);
        }
        else _healthBarObject.SetActive(true);


        // Fill is the health ratio, e.g. 45 of 60 gives 0.75.
        _healthFillAmount = (float)_currentHealth / (float)_maxHealth;
        _healthBarFill.fillAmount = _healthFillAmount;
    }
    #endregion

    #region -- Display Miss Float Text
    /// <summary>
    /// Sent from the server to every client to show "miss" over this entity.
    /// </summary>
    [ClientRpc]
    public void Rpc_DisplayMissFloatText()
    {
        GameManager._current.Spawn_FloatingText("miss", GetComponent<NetworkIdentity>(), FloatTextColor.Miss, 6f);
    }
    #endregion


    #region -- Handle Applied Conditions
    /// <summary>
    /// Runs on server and clients alike. Durations and repeat timers tick locally, but only the
    /// server removes entries from the synced list. _c indexes both lists, so each removal targets
    /// the synced entry at the same position.
    /// </summary>
    void Handle_AppliedConditions()
    {
        if (_appliedConditions.Count <= 0) { return; }
        if (_syncConditions.Count <= 0) { return; }

        if (_currentHealth <= 0)
        {
            // Counting down, so a removal on the server does not shift the entries still to come.
            for (int _c = _appliedConditions.Count - 1; _c >= 0; _c--)
            {
                // On death, each condition applies its effect once more and the server then clears
                // it from the synced list.
                ConditionData _condition = _appliedConditions[_c];
                _condition._scriptableCondition.Init_ConditionEffect(this);

                if (isServer)
                {
                    _syncConditions.RemoveAt(_c);
                }
            }
        }

        else
        {
            for (int _c = _appliedConditions.Count - 1; _c >= 0; _c--)
            {
                ConditionData _condition = _appliedConditions[_c];

                // Keeps any spawned effect object following the entity.
                if (_appliedConditions[_c]._conditionEffectObject != null)
                {
                    _appliedConditions[_c]._conditionEffectObject.transform.position = transform.position;
                }

                // Permanent conditions never expire. Others lose the frame time until their
                // duration reaches zero.
                if (!_condition._scriptableCondition._isPermanent)
                {
                    if (_condition._currentDuration > 0f)
                    {
                        _condition._currentDuration -= Time.deltaTime;
                    }

                    if (_condition._currentDuration <= 0f)
                    {
                        // Only the server removes the expired entry, and clients wait for the
                        // sync.
                        if (isServer)
                        {
                            _syncConditions.RemoveAt(_c);
                        }
                    }
                }

                // Handle critical conditions, ie., soul drain that require constant updating
                if (_condition._currentRepeatRate < _condition._scriptableCondition._repeatRate)
                {
                    // The repeat timer climbs up to the condition's repeat rate. When a positive
                    // rate is reached the effect fires and the timer restarts, so a rate of 0.5
                    // fires about twice a second. A rate of zero never fires here.
                    _condition._currentRepeatRate += Time.deltaTime;
                }

                if (_condition._scriptableCondition._repeatRate > 0f)
                {
                    if (_condition._currentRepeatRate >= _condition._scriptableCondition._repeatRate)
                    {
                        _condition._scriptableCondition.Init_ConditionEffect(this);
                        _condition._currentRepeatRate = 0f;
                    }
                }
            }
        }
    }
    #endregion

    #region -- Display Hit Effect
    /// <summary>
    /// Runs on each client. The element name sent by the server is looked up, and a pooled hit
    /// effect named after that element is placed 2.5 units above the entity.
    /// </summary>
    [ClientRpc]
    public void Rpc_DisplayHitEffect(DamageWeight _hitWeight, string _combatElement)
    {
        ScriptableCombatElement _scriptElement = GameManager._current.LocateCombatElement(_combatElement);

        GameObject _hitEffect = PoolManager._current.RequestObject("_hitEffect_" + _scriptElement._elementName, 1.25f);

        _hitEffect.transform.position = transform.position + new Vector3(0f, 2.5f, 0f);

        AudioSource _sfx = _hitEffect.GetComponentInChildren<AudioSource>();
        // Slight random pitch and volume keep repeated hits from sounding identical.
        _sfx.pitch = Random.Range(0.95862f, 1.095862f);
        _sfx.volume = Random.Range(0.65982f, 0.711563f);

        // Weight picks which of the element's three clips plays. Any other weight leaves the
        // pooled source with the clip it already had.
        switch (_hitWeight)
        {
            case DamageWeight.Light:
                _sfx.clip = _scriptElement._lightHitSfx;
                break;

            case DamageWeight.Medium:
                _sfx.clip = _scriptElement._mediumHitSfx;
                break;

            case DamageWeight.Heavy:
                _sfx.clip = _scriptElement._heavyHitSfx;
                break;
        }

        _sfx.Play();
    }
    #endregion


    #region -- Take Damage
    /// <summary>
    /// Server entry point for all damage. It routes to the creep or player handler depending on
    /// what Awake found.
    /// </summary>
    [ServerCallback]
    public virtual void TakeDamage(DamageStruct _dmgStruct)
    {
        if (!NetworkServer.active) { return; }

        if (_isCreep)
        {
            Creep_TakeDamage(_dmgStruct);
        }

        if (_isPlayer)
        {
            Player_TakeDamage(_dmgStruct);
        }
    }
    #endregion
    #endregion



    #region -- Player Behavior
    /// <summary>
    /// Called each server frame for players. Order matters: values are clamped, death is detected,
    /// and only a living player reaches mana regen.
    /// </summary>
    void Player_ServerParams()
    {
        #region -- Restrict Health
        if (_currentHealth >= _pStats._statStruct._maxHealth)
        {
            _currentHealth = _pStats._statStruct._maxHealth;
        }

        if (_currentMana >= _pStats._statStruct._maxMana)
        {
            _currentMana = _pStats._statStruct._maxMana;
        }

        // While the player is connecting, health and mana are held at full.
        if (_isPlayer._currentPlayerCondition == PlayerCondition.Connecting)
        {
            _currentHealth = _pStats._statStruct._maxHealth;
            _currentMana = _pStats._statStruct._maxMana;
        }
        #endregion

        #region -- Handle Death Event
        // Death fires once, because the condition is set to Dead right after Player_OnDeath and
        // the check fails on later frames.
        if (_isPlayer._currentPlayerCondition != PlayerCondition.Dead &&
            _isPlayer._currentGameCondition == GameCondition.In_Game)
        {
            if (_currentHealth <= 0)
            {
                _isPlayer.Player_OnDeath();
                _isPlayer._currentPlayerCondition = PlayerCondition.Dead;
            }
        }

        if (_isPlayer._currentPlayerCondition == PlayerCondition.Dead)
        {
            return;
        }
        #endregion

        #region -- Mana Regen Rate
        // Below max mana, regen waits until the delay counter reaches 7.5 s, then adds 1 mana each
        // time the tick counter reaches _manaRegenRate (1.25 s per point by default). At max mana
        // all counters reset, so the next drop starts the delay again.
        if (_currentMana < _pStats._statStruct._maxMana)
        {
            if (!_canRegenMana)
            {
                if (_regenManaBuffer < 7.5f)
                {
                    _regenManaBuffer += Time.deltaTime;
                }
                else _canRegenMana = true;

                _currentManaRegenRate = 0f;
            }

            else
            {
                _currentManaRegenRate += Time.deltaTime;

                if (_currentManaRegenRate >= _manaRegenRate)
                {
                    _currentMana = _currentMana + 1;
                    _currentManaRegenRate = 0f;
                }
            }
        }

        else
        {
            _canRegenMana = false;
            _currentManaRegenRate = 0f;
            _regenManaBuffer = 0f;
        }
        #endregion
    }


    /// <summary>
    /// Applies a hit to a player on the server. Hits during the hurt window are dropped entirely,
    /// and iframes can zero the damage, which shows a miss. Otherwise health drops, floored at 0.
    /// Knockback force is then scaled by the share of max health lost and by the hit weight, and
    /// hurt animations, facing, bounces and jumps are sent to clients.
    /// </summary>
    void Player_TakeDamage(DamageStruct _dmgStruct)
    {
        #region -- Handle Hurt State
        if (_isPlayer._isHurt)
        {
            return;
        }
        #endregion

        // Check IFrame first
        #region -- Check Damage Prevention
        if (!_dmgStruct._ignoreIFrames)
        {
            // Iframes block only attacks whose level is at most 3 above the player's. A level 10
            // player in iframes is still hit by level 14 damage.
            if (_isPlayer._inIFrame)
            {
                if (_dmgStruct._passedLevel <= _pStats._currentLevel + 3)
                {
                    // Negated due to IFrame
                    _dmgStruct._damageValue = 0;
                }
            }
        }

        if (_dmgStruct._damageValue <= 0)
        {
            Rpc_DisplayMissFloatText();
            return;
        }
        #endregion



        // -- Update health
        Rpc_DisplayHitEffect(_dmgStruct._damageWeight, _dmgStruct._damageElement._elementName);

        // Floored at zero, so a player's synced health never goes negative.
        int _remainingHealth = _currentHealth - _dmgStruct._damageValue;
        if (_remainingHealth <= 0) { _remainingHealth = 0; }


        #region -- Calculate and Update Force Parameters
        // Damage as a percent of max health, rounded to a whole number so one band below always
        // matches. For example, 30 damage on 200 max health is 15%, the 10–20% band, so a Light
        // hit keeps 0.25 of the force.
        float _damagePercent = (float)_dmgStruct._damageValue / (float)_pStats._statStruct._maxHealth * 100f;
        _damagePercent = Mathf.RoundToInt(_damagePercent);

        Change_Health(_remainingHealth);

        NetworkTransform _nTr = _isPlayer.GetComponent<NetworkTransform>();
        PlayerVisual _visual = _isPlayer.GetComponent<PlayerVisual>();
        PlayerCombat _combat = _isPlayer.GetComponent<PlayerCombat>();
        PlayerCasting _casting = _isPlayer.GetComponent<PlayerCasting>();
        PlayerMove _move = _isPlayer.GetComponent<PlayerMove>();

        float _force = _dmgStruct._appliedForce;

        // 0 > 10%
        if (_damagePercent <= 10f && _damagePercent >= 0f)
        {
            // Each band multiplies the force by a factor that grows with both damage share and
            // weight.
            switch (_dmgStruct._damageWeight)
            {
                case DamageWeight.Light:
                    _force *= 0.085f;
                    break;

                case DamageWeight.Medium:
                    _force *= 0.35f;
                    break;

                case DamageWeight.Heavy:
                    _force *= 0.65f;
                    break;
            }
        }

        // 10 > 20%
        if (_damagePercent <= 20f && _damagePercent > 10f)
        {
            switch (_dmgStruct._damageWeight)
            {
                case DamageWeight.Light:
                    _force *= 0.25f;
                    break;

                case DamageWeight.Medium:
                    _force *= 0.65f;
                    break;

                case DamageWeight.Heavy:
                    _force *= 1.35f;
                    break;
            }
        }

        // 20 > 30%
        if (_damagePercent <= 30f && _damagePercent > 20f)
        {
            switch (_dmgStruct._damageWeight)
            {
                case DamageWeight.Light:
                    _force *= 0.45f;
                    break;

                case DamageWeight.Medium:
                    _force *= 1.35f;
                    break;

                case DamageWeight.Heavy:
                    _force *= 1.95f;
                    break;
            }
        }

        // 30 > 40%
        if (_damagePercent <= 40f && _damagePercent > 30f)
        {
            switch (_dmgStruct._damageWeight)
            {
                case DamageWeight.Light:
                    _force *= 0.65f;
                    break;

                case DamageWeight.Medium:
                    _force *= 1.85f;
                    break;

                case DamageWeight.Heavy:
                    _force *= 2.75f;
                    break;
            }
        }

        // 40 > 50%
        if (_damagePercent <= 50f && _damagePercent > 40f)
        {
            switch (_dmgStruct._damageWeight)
            {
                case DamageWeight.Light:
                    _force *= 0.95f;
                    break;

                case DamageWeight.Medium:
                    _force *= 2.35f;
                    break;

                case DamageWeight.Heavy:
                    _force *= 3.45f;
                    break;
            }
        }

        // over 50%
        if (_damagePercent > 50f)
        {
            switch (_dmgStruct._damageWeight)
            {
                case DamageWeight.Light:
                    _force *= 1.45f;
                    break;

                case DamageWeight.Medium:
                    _force *= 2.95f;
                    break;

                case DamageWeight.Heavy:
                    _force *= 4.75f;
                    break;
            }
        }


        #region -- Calculate Knockback
        // Player knockback is capped at 64.65, and 45.65 or more counts as a heavy knockback.
        float _knockback = Mathf.Clamp(_force, 0f, 64.65f);

        if (_knockback < 45.65f)
        {
            // Lighter knockback plays the small hurt animation, unless the player was hit in the
            // air.
            if (_combat._isAirAttacked)
            {
                _visual.Rpc_CrossFadeAnim("hurt_big", 0f, (int)VisualLayerIndex.Visual);
                _visual.Rpc_PreventRotationLerp(0.45f);
            }
            else
            {
                _visual.Rpc_CrossFadeAnim("hurt_small", 0f, (int)VisualLayerIndex.Visual);
            }
        }
        else
        {
            _visual.Rpc_CrossFadeAnim("hurt_big", 0f, (int)VisualLayerIndex.Visual);
            _visual.Rpc_RandomSpinPlayerModel(95.9f);
            _visual.Rpc_PreventRotationLerp(0.65f);
        }


        // Turns the player to face opposite the hit direction by teleporting in place with a new
        // rotation. A zero direction keeps the current facing.
        if (_dmgStruct._dir != Vector3.zero)
        {
            _nTr.RpcTeleport(_isPlayer.transform.position, Quaternion.LookRotation(-_dmgStruct._dir));
        }

        // Heavy knockback or an air hit bounces the player, soft-locks movement briefly,
        // interrupts combat and cancels any cast.
        if (_knockback >= 45.65f || _combat._isAirAttacked)
        {
            _move.Target_SetBounceParams(Random.Range(13.5f, 23.69f), Random.Range(-12.65f, -20.45f), 30.15f);
            _move.Target_LockMovement(MovementLockType.Soft_lock_bounce, 0.025f);
            _combat.Server_InterruptCombat();

            if (_casting._isCasting)
            {
                _casting.Server_InterruptCast();
            }
        }


        // The vertical launch value is the negated force plus up to 9.5 extra, so a knockback of 40
        // launches with somewhere between -40 and -49.5.
        if (_knockback != 0f)
        {
            // Skipped when knockback is zero, for example a hit with no applied force.
            _move.Target_InitJump(_knockback, -_knockback - Random.Range(0f, 9.5f), 45.5f);
        }
        #endregion
        #endregion

        // Starts the hurt window that makes the early return at the top drop further hits. 0.35 is
        // the buffer's starting value.
        _isPlayer._isHurt = true;
        _isPlayer._currentHurtBuffer = 0.35f;
    }
    #endregion



    #region -- Creep Behavior
    /// <summary>
    /// Server upkeep for creeps each frame. It caps health and mana at the creep's max, calls death
    /// while health is at or below zero and the creep is not Dead, and holds both values at max
    /// while respawning.
    /// </summary>
    void Creep_ServerParams()
    {
        if (_currentHealth > _isCreep._MaxHealth)
        {
            _currentHealth = _isCreep._MaxHealth;
        }

        if (_currentMana > _isCreep._MaxMana)
        {
            _currentMana = _isCreep._MaxMana;
        }


        if (_isCreep._currentCreepCondition != CreepCondition.Dead)
        {
            if (_currentHealth <= 0)
            {
                _isCreep.BaseCreep_OnDeath();
            }
        }

        if (_isCreep._currentCreepCondition == CreepCondition.Respawning)
        {
            // Reset
            _currentHealth = _isCreep._MaxHealth;
            _currentMana = _isCreep._MaxMana;
        }
    }


    /// <summary>
    /// Applies a hit to a creep on the server. The creep retargets its tagged player, and zero
    /// damage shows a miss. Lethal damage plays the death animation and stops there. Otherwise a
    /// weighted random roll may interrupt the creep, and a knockback velocity scaled by damage
    /// share and weight is set on its rigidbody.
    /// </summary>
    void Creep_TakeDamage(DamageStruct _dmgStruct)
    {
        if (_isCreep._playerTagged)
        {
            _isCreep._targetedNetObj = _isCreep._playerTagged.netIdentity;
        }

        if (_dmgStruct._damageValue <= 0)
        {
            Rpc_DisplayMissFloatText();
            return;
        }

        Rpc_DisplayHitEffect(_dmgStruct._damageWeight, _dmgStruct._damageElement._elementName);


        // Calculate
        float _damagePercent = (float)_dmgStruct._damageValue / (float)_isCreep._MaxHealth * 100f;
        _damagePercent = Mathf.RoundToInt(_damagePercent);


        // Not floored here. A negative value reaches clients, where the hook's <= 0 check still
        // plays the death.
        _currentHealth = _currentHealth - _dmgStruct._damageValue;
        if (_currentHealth <= 0)
        {
            _isCreep.Server_CrossFadeAnim("Death", 0.15f, 2);
            _isCreep.BaseCreep_OnDeath();
            return;
        }


        #region -- Calculate whether to enter Hurt state via Probability
        // The int overload of Range excludes its top value, so the roll is 0..255. Each weight
        // subtracts its own amount, Heavy the most. For example, a roll of 100 on a Heavy hit
        // becomes 55, which enters the hurt state if the creep's pain chance is 64.
        int _painRoll = UnityEngine.Random.Range(0, 256);

        switch (_dmgStruct._damageWeight)
        {
            case DamageWeight.Light:
                _painRoll -= 30;
                break;

            case DamageWeight.Medium:
                _painRoll -= 25;
                break;

            case DamageWeight.Heavy:
                _painRoll -= 45;
                break;
        }


        if (_painRoll <= _isCreep._scriptCreep._basePainStateChance)
        {
            // Plays hurt on layer 2, clears layer 1 and resets the creep's behavior.
            _isCreep.Server_CrossFadeAnim("Hurt", 0.01f, 2);
            _isCreep.Server_CrossFadeAnim("Empty", 0f, 1);
            _isCreep._creepBehavior.Reset_Behavior();
        }
        #endregion


        // Force is scaled with the same band table used for players.
        Rigidbody _rb = _isCreep._creepRB;
        float _force = _dmgStruct._appliedForce;

        // 0 > 10%
        if (_damagePercent <= 10f && _damagePercent >= 0f)
        {
            switch (_dmgStruct._damageWeight)
            {
                case DamageWeight.Light:
                    _force *= 0.085f;
                    break;

                case DamageWeight.Medium:
                    _force *= 0.35f;
                    break;

                case DamageWeight.Heavy:
                    _force *= 0.65f;
                    break;
            }
        }

        // 10 > 20%
        if (_damagePercent <= 20f && _damagePercent > 10f)
        {
            switch (_dmgStruct._damageWeight)
            {
                case DamageWeight.Light:
                    _force *= 0.25f;
                    break;

                case DamageWeight.Medium:
                    _force *= 0.65f;
                    break;

                case DamageWeight.Heavy:
                    _force *= 1.35f;
                    break;
            }
        }

        // 20 > 30%
        if (_damagePercent <= 30f && _damagePercent > 20f)
        {
            switch (_dmgStruct._damageWeight)
            {
                case DamageWeight.Light:
                    _force *= 0.45f;
                    break;

                case DamageWeight.Medium:
                    _force *= 1.35f;
                    break;

                case DamageWeight.Heavy:
                    _force *= 1.95f;
                    break;
            }
        }

        // 30 > 40%
        if (_damagePercent <= 40f && _damagePercent > 30f)
        {
            switch (_dmgStruct._damageWeight)
            {
                case DamageWeight.Light:
                    _force *= 0.65f;
                    break;

                case DamageWeight.Medium:
                    _force *= 1.85f;
                    break;

                case DamageWeight.Heavy:
                    _force *= 2.75f;
                    break;
            }
        }

        // 40 > 50%
        if (_damagePercent <= 50f && _damagePercent > 40f)
        {
            switch (_dmgStruct._damageWeight)
            {
                case DamageWeight.Light:
                    _force *= 0.95f;
                    break;

                case DamageWeight.Medium:
                    _force *= 2.35f;
                    break;

                case DamageWeight.Heavy:
                    _force *= 3.45f;
                    break;
            }
        }

        // over 50%
        if (_damagePercent > 50f)
        {
            switch (_dmgStruct._damageWeight)
            {
                case DamageWeight.Light:
                    _force *= 1.45f;
                    break;

                case DamageWeight.Medium:
                    _force *= 2.95f;
                    break;

                case DamageWeight.Heavy:
                    _force *= 4.75f;
                    break;
            }
        }



        // After the cap, the force is scaled by 0.565, so the largest knockback is about 76.6. The
        // heavy-hurt animation needs 65.6, which takes a clamped force of about 116 or more.
        float _knockback = Mathf.Clamp(_force, 0f, 135.65f); // limit to 135
        _knockback *= 0.565f;
        if (_knockback > 0f)
        {
            _isCreep._pathFindCtrl.Disable_Pathfinding(1.54f); // Stops agent from moving or chasing

            // Without a hit direction the creep is pushed straight back from its facing. With one,
            // it is pushed along that direction.
            Vector3 _knockbackVelocity = _rb.gameObject.transform.forward * -_knockback;
            if (_dmgStruct._dir != Vector3.zero)
            {
                _knockbackVelocity = _dmgStruct._dir * _knockback;
            }

            if (_knockback >= 65.6f)
            {
                _isCreep.Server_CrossFadeAnim("Hurt_Heavy", 0.01f, 2);
                _isCreep._creepBehavior._knockbackBuffer = 0.15f;
            }

            // Upward lift is a fixed share of the knockback and replaces any vertical part of the
            // direction. A knockback of 50 lifts at 24.6.
            _knockbackVelocity.y = _knockback * 0.492f;
            _rb.velocity = _knockbackVelocity;
        }

        // The hurt reaction runs on every non-lethal hit, whether or not the pain roll succeeded.
        _isCreep.BaseCreep_OnHurt();
    }
    #endregion



    #region -- Properties
    #region -- Health / Mana Regen
    /// <summary>
    /// Synced regen settings. Mana regen in Player_ServerParams treats _manaRegenRate as seconds
    /// per point.
    /// </summary>
    [Header("Health / Mana Regen")]
    [SyncVar] public float _healthRegenRate = 3.25f; // every second
    [SyncVar] public float _manaRegenRate = 1.25f; // every second
    /// <summary>
    /// Regen gates. Change_Health and Change_Mana set them false, and the mana gate turns true once
    /// its delay counter passes 7.5 s.
    /// </summary>
    bool _canRegenHealth = false;
    bool _canRegenMana = false;
    #endregion


    #region -- Applied Conditions
    /// <summary>
    /// _appliedConditions is the local list the timers iterate. _syncConditions is the server-owned
    /// list of names replicated to clients, and Start hooks its changes.
    /// </summary>
    [Header("Conditions / Buffs")]
    public List<ConditionData> _appliedConditions = new List<ConditionData>();
    public readonly SyncList<string> _syncConditions = new SyncList<string>();
    #endregion


    #region -- Healthbar Objects
    /// <summary>
    /// Assigned in the inspector. Without a bar object, Handle_HealthBar skips entirely.
    /// </summary>
    [Header("Healthbar / UI")]
    [SerializeField] GameObject _healthBarObject = null;
    [SerializeField] Image _healthBarFill = null;
    #endregion

    #region -- Targeting
    [Header("Targeting")]
    public bool _isTargeted = false;
    #endregion
    #endregion



    /// <summary>
    /// Shows the lost amount as float text, e.g. health dropping from 120 to 95 shows "25". It
    /// shows only when the local player exists and shares this entity's scene.
    /// </summary>
    void Spawn_OnHitFloatText(FloatTextColor _color, int oldValue, int newValue)
    {
        if (!Player._mainPlayer)
        {
            return;
        }

        if (gameObject.scene != Player._mainPlayer.gameObject.scene)
        {
            return;
        }

        GameManager._current.Spawn_FloatingText((oldValue - newValue).ToString(), GetComponent<NetworkIdentity>(), _color, 9f);
    }
}
