/*
 * Deals damage to whatever enters or stays in a trigger, or is hit by this object's particles.
 * Init_DamageCollide reads level, defense and evasion from a PlayerStats or Creep on the target,
 * filters out invalid targets, and then, where the target's NetworkIdentity is the server, runs
 * CalculateDamage into the shared _dmgCalc field before Apply_Damage sends a DamageStruct to the
 * target's ITakeDamage. Persistent mode damages through OnTriggerStay and uses a per-entity
 * cooldown list that Update decays. _currentHitsApplied drives damage dampening after the first
 * hit and the optional auto-disable, and OnEnable resets it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Mirror;

[System.Serializable]
public class AttackedPersistantEntity
{
    /// <summary>
    /// This stores the GameObject that was hit, and both cooldown checks compare incoming hits
    /// against it.
    /// </summary>
    public GameObject _entity;
    /// <summary>
    /// Variable that will be decremented in Update to allow objects to have a set negation of repeated damage if they stay engaged.
    /// </summary>
    public float _currentOutputBuffer;
}

public class DamageCollider : MonoBehaviour
{
    /// <summary>
    /// These attacker references are set by Get_ParentObjectInfo. When both are null, the prefab's
    /// _damage is used as attack and the level gap stays 1.
    /// </summary>
    PlayerStats _isParentPlayer;
    Creep _isParentCreep;
    PlayerStats _hitPlayer;
    /// <summary>
    /// This holds the last creep hit. Apply_Damage clears it only when it tags the creep for a
    /// player.
    /// </summary>
    Creep _hitCreep;
    /// <summary>
    /// When this is left empty, Start falls back to the default combat element from GameManager.
    /// </summary>
    public ScriptableCombatElement _combatElement;

    #region DAMAGE INFORMATION
    [Header("Damage Collider Params")]
    public GameObject _parentObject = null;
    [SerializeField]
    int _damage;
    [SerializeField]
    bool _isPureDamage = false;
    [SerializeField]
    bool _ignoreIFrames = false;
    public DamageWeight _dmgWeight = DamageWeight.Medium;
    [Range(0f, 85.65f)]
    public float _damageForce = 0f;
    [SerializeField]
    bool _applyDirectionalForce = false;
    /// <summary>
    /// This counts damaging hits since the object was last enabled. Dampening applies only when it
    /// is above zero, and Update compares it with _hitsToDisable.
    /// </summary>
    int _currentHitsApplied = 0;

    [Header("Damage Dampening")]
    [SerializeField][Range(1, 7)]
    int _divideBaseDamage = 1;
    [SerializeField][Range(0, 7)]
    int _damageDampenbase = 0;
    [SerializeField][Range(0, 14)]
    int _damageDampenRange = 0;

    public DamageType _dmgType;

    [Header("Collider Disabling")]
    [Tooltip("Int higher than 0 will disable the collider after the amount.")][Range(0, 25)]
    public int _hitsToDisable = 0;
    /// <summary>
    /// Once this is true, Init_DamageCollide returns before doing any damage work.
    /// </summary>
    public bool _disableCollider = false;
    #endregion

    [Header("Applied Condition")]
    public ScriptableCondition[] _scriptableConditions;

    [Header("Persist")]
    public bool _isPersistantDamage = false;
    /// <summary>
    /// The cooldown decays at 0.85 per second, so the default 0.5 blocks repeat damage on the same
    /// entity for about 0.59 seconds.
    /// </summary>
    public float _outputBuffer = 0.5f;
    public List<AttackedPersistantEntity> _pooledBuffers = new List<AttackedPersistantEntity>();

    [Range(0, 100)]
    public int _chanceToApplyCondition = 0;

    #region PARTICLE COLLIDER
    [Header("Particle Collider")]
    [SerializeField]
    ParticleSystem _particleSystem;

    /// <summary>
    /// This list is reused across calls, and GetCollisionEvents fills it for each particle hit.
    /// </summary>
    List<ParticleCollisionEvent> _colEvents = new List<ParticleCollisionEvent>();
    #endregion

    void OnEnable()
    {
        // Resetting here lets a re-enabled collider start with undampened damage and a fresh
        // disable count.
        _currentHitsApplied = 0;
    }

    void Start()
    {
        // Without a GameManager, parent stats and the default element are skipped, so
        // _combatElement keeps its inspector value.
        if (!GameManager._current) { return; }

        //Get the parent object component data if possible.
        if (_parentObject)
        {
            Get_ParentObjectInfo(_parentObject);
        }
        if (_combatElement == null)
        {
            _combatElement = GameManager._current._statLogics._defaultCombatElement;
        }
    }

    void Update()
    {
        Handle_PersistantDamageBuffer();
        // The check against zero keeps the default of 0 from disabling the collider on the first
        // frame.
        if (_currentHitsApplied >= _hitsToDisable && _hitsToDisable > 0)
        {
            _disableCollider = true;
        }
    }

    void Handle_PersistantDamageBuffer()
    {
        if (!_isPersistantDamage) { return; }

        // Iterating backwards lets RemoveAt run without skipping the entry that shifts into the
        // freed slot.
        for (int i = _pooledBuffers.Count - 1; i >= 0; i--)
        {
            if (_pooledBuffers[i] != null)
            {
                if (_pooledBuffers[i]._currentOutputBuffer > 0f)
                {
                    _pooledBuffers[i]._currentOutputBuffer -= 0.85f * Time.deltaTime;
                }

                // An entry is dropped only after its buffer falls below zero, which lets
                // OnTriggerStay damage that entity again.
                if (_pooledBuffers[i]._currentOutputBuffer < 0f)
                {
                    _pooledBuffers[i]._currentOutputBuffer = 0f;
                    _pooledBuffers.RemoveAt(i);
                }
            }
            else {
                // Entries that became null are removed so they don't block later cooldown checks.
                _pooledBuffers.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Gets information from the passed parent object to apply to the collider.
    /// </summary>
    public void Get_ParentObjectInfo(GameObject _obj)
    {
        // The player is looked up on the root, but the creep only on the given object itself, so a
        // creep component further up the hierarchy isn't found.
        if (_obj.transform.root.TryGetComponent(out PlayerStats _playerStats))
        {
            _isParentPlayer = _playerStats;
        }

        if (_obj.TryGetComponent(out CreepBehavior _creep))
        {
            _isParentCreep = _creep._baseCreep;
            _combatElement = _creep._scriptCreep._combatElement;
        }
    }

    #region PHYSICS COLLIDE
    void OnTriggerEnter(Collider other)
    {
        // Persistent colliders ignore OnTriggerEnter and deal damage only through OnTriggerStay
        // and its cooldown list.
        if (_isPersistantDamage) { return; }

        Init_DamageCollide(other.gameObject);
    }

    void OnTriggerStay(Collider other)
    {
        if (!_isPersistantDamage) { return; }

        // This skips the full damage path early for an entity still on cooldown, and
        // Init_DamageCollide repeats the same check.
        for (int i = 0; i < _pooledBuffers.Count; i++)
        {
            if (other.gameObject == _pooledBuffers[i]._entity)
            {
                return; //Prevents attack if a persistant damage already registered on the attack.
            }
        }

        Init_DamageCollide(other.gameObject);
    }
    #endregion

    #region PARTICLE COLLIDE
    void OnParticleCollision(GameObject other)
    {
        _particleSystem.GetCollisionEvents(other, _colEvents);

        // Particle hits ignore persistent mode and always go straight into the damage path.
        Init_DamageCollide(other);

        // Breakable objects also take a hit along this object's forward vector, and Init_TakeHit
        // returns early on clients.
        if (other.GetComponent<BreakableObject>()) {
            other.GetComponent<BreakableObject>().Init_TakeHit(gameObject.transform.forward);
        }
    }
    #endregion

    /// <summary>
    /// Passes the collision into the damage system.
    /// </summary>
    void Init_DamageCollide(GameObject other)
    {
        // Anything under the same root as this collider, such as its owner, is never damaged.
        if (other.transform.root == gameObject.transform.root) { return; }

        //Skip once the collider has been disabled.
        if (_disableCollider) { return; }

        // These defaults apply when the target has neither PlayerStats nor Creep. Level 0 skips
        // the level-gap evasion scaling, and the defense of 1 keeps the divisor in the formula
        // above zero when attack is zero.
        int _passedLevel = 0;
        int _passedDefense = 1;
        float _passedEvasion = 0f;

        if (other.GetComponentInParent<PlayerStats>())
        {
            PlayerStats _pStats = other.GetComponentInParent<PlayerStats>();
            _passedLevel = _pStats._currentLevel;
            _passedDefense = _pStats._statStruct._defense;
            _passedEvasion = _pStats._statStruct._evasionChance;

            if (_isParentCreep)
            {
                //Do not deal damage on player objects if the parent creep is dead or respawning.
                if (_isParentCreep._currentCreepCondition == CreepCondition.Dead || _isParentCreep._currentCreepCondition == CreepCondition.Respawning)
                {
                    return;
                }
            }

            // A player's hit on another player counts only when the target is in PvP, not
            // buffering and active.
            if (_isParentPlayer)
            {
                Player _pScript = _pStats.GetComponent<Player>();
                if (_pScript._currentVersusCondition != VersusCondition.Pvp || _pScript._bufferingStatus || _pScript._currentPlayerCondition != PlayerCondition.Active) { return; }
            }

            _hitPlayer = _pStats;
        }

        // If a target has both components, the creep's stats overwrite the player's values read
        // above.
        if (other.GetComponentInParent<Creep>())
        {
            Creep _hCreep = other.GetComponentInParent<Creep>();
            _passedLevel = _hCreep._creepLevel;
            _passedDefense = _hCreep._defense;
            _passedEvasion = _hCreep._evasionChance;

            if (_hCreep._currentCreepCondition == CreepCondition.Dead || _hCreep._currentCreepCondition == CreepCondition.Respawning) { return; }
            // Creep-owned colliders never damage creeps.
            if (_isParentCreep) { return; }

            _hitCreep = _hCreep;
        }

        //Passes info to the receivers damages event.
        if (other.transform.root.TryGetComponent(out ITakeDamage _damageable))
        {
            // Damage is computed and applied only where the target's NetworkIdentity reports
            // isServer.
            if (other.transform.root.GetComponent<NetworkIdentity>().isServer)
            {
                if (_isPersistantDamage)
                {
                    for (int i = 0; i < _pooledBuffers.Count; i++)
                    {
                        if (_pooledBuffers[i]._entity == other) {
                            return; //Prevents attack if a persistant damage already registered on the attack.
                        }
                    }

                    AttackedPersistantEntity _aEntity = new AttackedPersistantEntity
                    {
                        _currentOutputBuffer = _outputBuffer,
                        _entity = other
                    };

                    _pooledBuffers.Add(_aEntity);
                }

                // CalculateDamage writes the shared _dmgCalc field that the next line reads, so
                // these two calls must stay in this order.
                CalculateDamage(_passedLevel, _passedDefense, _passedEvasion);
                Apply_Damage(_damageable, _dmgCalc, _combatElement);
                // The count rises after damage is applied, so the first hit is never dampened.
                _currentHitsApplied++;
            }

            //Return projectile object if the damage collider has the parent of a ProjectileObject.
            if (GetComponentInParent<ProjectileObject>())
            {
                GetComponentInParent<ProjectileObject>().Init_EntityCollision();
            }
        }
    }

    /// <summary>
    /// This shared field holds the output of the last CalculateDamage call.
    /// </summary>
    int _dmgCalc = 0; //Send to ITakeDamage method taking health.
    void CalculateDamage(int _passedLevel, int _passedDefense, float _passedEvasion)
    {
        // Pure damage skips defense, level gap, the random spread, division, dampening and
        // evasion.
        if (_isPureDamage) { _dmgCalc = _damage; }
        else
        {
            _dmgCalc = 1;

            //Get the parent objects stats, otherwise use the prefab attack int
            int _atk = _damage;
            // A player attacker picks the stat that matches the damage type. Other damage types
            // keep the prefab's _damage.
            if (_isParentPlayer)
            {
                if (_dmgType == DamageType.Melee) { _atk = _isParentPlayer._statStruct._attack; }
                if (_dmgType == DamageType.Ranged) { _atk = _isParentPlayer._statStruct._rangedAttack; }
                if (_dmgType == DamageType.Magic) { _atk = _isParentPlayer._statStruct._magicAttack; }
            }
            // A creep parent's attack overrides any player-based value.
            if (_isParentCreep)
            {
                _atk = _isParentCreep._attack;
            }

            int _levelGapMultiplier = 1;
            if (_passedLevel > 0)
            {
                if (_isParentPlayer)
                {
                    // The gap is the target's level minus the attacker's level, with a floor of 1.
                    // For example, a level 8 target against a level 5 attacker gives 3, so an
                    // evasion of 0.1 becomes 0.3, capped at 0.95.
                    _levelGapMultiplier = _passedLevel - _isParentPlayer._currentLevel;
                }
                if (_isParentCreep)
                {
                    _levelGapMultiplier = _passedLevel - _isParentCreep._creepLevel;
                }
                if (_levelGapMultiplier <= 0) { _levelGapMultiplier = 1; }
                if (_passedEvasion > 0) { _passedEvasion *= _levelGapMultiplier; _passedEvasion = Mathf.Clamp(_passedEvasion, 0f, 0.95f); }
            }


            // With attack 20 and defense 10, the result is 400 / (int)(39.6) = 400 / 39 = 10 after
            // integer division.
            _dmgCalc = (_atk * _atk) / (int)((_atk + _passedDefense) * 1.32f);
            // The integer Random.Range excludes its upper end, so the spread is -3 to +3.
            _dmgCalc += Random.Range(-3, 4); //Can be 0..n-1 if using Random.Range(0, 4);

            // Damage is floored to 1 before dividing, and floored again after division and
            // dampening, so a hit that isn't evaded deals at least 1.
            if (_dmgCalc <= 0) { _dmgCalc = 1; }
            _dmgCalc /= _divideBaseDamage;

            if (_currentHitsApplied > 0 && _damageDampenbase > 0) { _dmgCalc -= Random.Range(_damageDampenbase, _damageDampenbase + _damageDampenRange); }
            if (_dmgCalc <= 0) { _dmgCalc = 1; }

            //Apply evasion to the final damage count.
            if (_passedEvasion > 0f) {
                // An evaded hit happens when the scaled evasion is greater than a uniform roll,
                // and it sets damage to 0 rather than skipping the hit.
                float _hit = Random.Range(0f, 1f);
                if (_passedEvasion > _hit) {
                    _dmgCalc = 0;
                }
                print($"{_hit} - chance of evasion / {_passedEvasion} - passed evasion");
            }
        }
    }

    /// <summary>
    /// Load Damage parameters and send to networked damage tick
    /// </summary>
    void Apply_Damage(ITakeDamage _damageable, int _damageValue, ScriptableCombatElement _combatElement)
    {
        if (_damageable == null) { return; }

        Vector3 _dir = Vector3.zero;
        // Directional force uses _parentObject's forward, so it needs _parentObject to be
        // assigned.
        if (_applyDirectionalForce) {
            _dir = _parentObject.transform.forward;
        }

        DamageStruct _struct = new DamageStruct
        {
            _damageValue = _damageValue,
            _damageElement = _combatElement,
            _damageWeight = _dmgWeight,
            _appliedForce = _damageForce,
            _ignoreIFrames = _ignoreIFrames,
            _passedLevel = _isParentPlayer ? _isParentPlayer._currentLevel : _isParentCreep ? _isParentCreep._creepLevel : 0,
            _dir = _dir
        };

        //Each time a hit is dealt, if the hit entity is a creep and has not already been tagged by a player, they will get tagged.
        if (_hitCreep) {
            // Only the first player to hit an untagged creep tags it. _hitCreep is cleared only
            // when a tag is applied.
            if (_hitCreep._playerTagged == null && _isParentPlayer) {
                _hitCreep._playerTagged = _isParentPlayer.GetComponent<Player>();
                _hitCreep = null;
            }
        }

        _damageable.TakeDamage(_struct);
    }
}
