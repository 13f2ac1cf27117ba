using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Mirror;

/*=========================================================================
Script description:
 This is a mobile creature or humanoid entity which can interact with the game 
 world and/or players.
  
 It uses the Mirror Networking framework for multiplayer synchronization.

Attached object(s): Creep(Object)
==========================================================================
 */

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(StatusEntity))]
[RequireComponent(typeof(ItemDropEntity))]
public class Creep : NetworkBehaviour
{
    public Animator _creepAnim = null;
    [HideInInspector] public ScriptableCreep _scriptCreep = null;
    [HideInInspector] public CreepBehavior _creepBehavior = null;

    private StatusEntity _statusEntity;
    private ItemDropEntity _itemDropEntity;

    [Header("Base Creep Parameters")]
    [SyncVar] public string _creepName;
    public GameObject _creepObject;

    [Header("Creep Stats")]
    [HideInInspector] public int _creepLevel;
    public int _MaxHealth {
        get => _maxHealth; 
        // Max health is clamped to at least 1. This means a freshly spawned creep never starts at
        // zero or negative health.
        set => _maxHealth = value <= 0 ? 1 : value;
    }
    private int _maxHealth;

    public int _MaxMana {
        get => _maxMana;
        set => _maxMana = value <= 0 ? 1 : value;
    }
    private int _maxMana;

    public int _attack { get; set; }
    public int _defense { get; set; }
    public float _evasionChance { get; set; }
    /// <summary>
    /// Nothing in this file sets or clamps crit chance.
    /// </summary>
    public float _critChance { get; set; } /* NO individual user crit_chance should be above 100%! */

    private string _lvlDisp;
    private RenderModify _rendModify;

    [Space]
    [SyncVar] public CreepCondition _currentCreepCondition = CreepCondition.Idle;
    private CreepHostilityCondition _creepHostilityCondition = CreepHostilityCondition.Hostile;
    public CapsuleCollider _creepSubCollider = null;


    [Header("Player Targeting")]
    [SyncVar] public NetworkIdentity _targetedNetObj = null;
    public Player _playerTagged = null; /* Note that the Player tag will be reset upon Creep death. */


    [Header("Pathfinding")]
    [HideInInspector] public RaycastPathFinder _pathFindCtrl = null;
    [HideInInspector] public WanderBehavior _wanderBehavior = null;
    [HideInInspector] public Rigidbody _creepRB = null;

    [Header("Creep UI")]
    [SerializeField] private Transform _creepTagPos = null;
    [SerializeField] private Text _creepTagText = null;


    [Header("Creep Audio")]
    private AudioSource[] _aSrcCache;


    [Header("Base Creep Visuals")]
    [SerializeField] private ParticleSystem _spawnInEffect = null;
    [SerializeField] private ParticleSystem _hurtEffect = null;
    [SerializeField] private ParticleSystem _bloodEffect = null;
    [SerializeField] private ParticleSystem _deathBloodEffect = null;

    //---- Status
    [HideInInspector] public ScriptableCombatElement _combatElement = null; /* Link to the combat element we use, defined in our creep database. */

    public bool _respawnBuffer;


    public void Awake()
    {
        _statusEntity = GetComponent<StatusEntity>();
        _itemDropEntity = GetComponent<ItemDropEntity>();

        _rendModify = base.GetComponent<RenderModify>();

        _pathFindCtrl = GetComponent<RaycastPathFinder>();
        _wanderBehavior = GetComponent<WanderBehavior>();
        _creepRB = GetComponent<Rigidbody>();
    }

    public override void OnStartServer()
    {
        base.OnStartServer();

        // The server only applies data when _scriptCreep has already been assigned before the
        // creep starts. Clients instead look it up by name.
        if (_scriptCreep)
        {
            Apply_BaseCreepData();
        }
    }

    public override void OnStartClient()
    {
        base.OnStartClient();

        // The synced name picks the creep data on clients. An empty name is passed when it is
        // null, and a failed lookup skips setup entirely.
        _scriptCreep = GameManager._current.LocateCreep(_creepName ?? "");

        if (_scriptCreep != null)
        {
            Apply_BaseCreepData();
        }
        else
        {
            Debug.LogError("Creep not found: (" + _creepName + "). Is it missing or a typo?");
        }
    }

    private void OnDestroy()
    {
        if (_creepTagPos)
        {
            Destroy(_creepTagPos.gameObject);
        }

        if (_creepObject)
        {
            Destroy(_creepObject);
        }
    }

    /* The creep applies its data based on the creep subclass it is inheriting information from. */
    public void Apply_BaseCreepData()
    {
        LoadScriptableCreepData();
        SetBehaviorStates();

        Spawn_CreepObject();
        BaseCreep_OnSpawn();
    }

    private void Spawn_CreepObject()
    {
        if (!_scriptCreep._creepObject)
        {
            return;
        }

        // Apply_BaseCreepData can run more than once, for example on a host where both
        // OnStartServer and OnStartClient fire. This check prevents a second model from being
        // created.
        if (_creepObject)
        {
            /* Do not spawn a creep object that already exists. */
            return;
        }

        _creepObject = Instantiate(_scriptCreep._creepObject, transform);
        _creepObject.transform.localPosition = Vector3.zero;



        // Name the object on start for debugging since mirror player objects are named after the net ID.
        gameObject.name = string.Format("[netID: {0}] _creepBase({1})", GetComponent<NetworkIdentity>().netId, _scriptCreep._creepName);
        _creepObject.name = string.Format("[netID: {0}] _creepObject({1})", GetComponent<NetworkIdentity>().netId, _scriptCreep._creepName);
        _creepTagPos.gameObject.name = string.Format("[netID: {0}] _creepNameTag({1})", GetComponent<NetworkIdentity>().netId, _scriptCreep._creepName);
        


        // Attempt to grab the creep's renders.
        _rendModify._objModel = _creepObject;
        _rendModify._skinnedObjRenders = _creepObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);



        if (_creepObject.GetComponent<Animator>())
        {
            _creepAnim = _creepObject.GetComponent<Animator>();
        }
    

        // Grab the creep's visual scale.
        _rendModify._setVisualScale = _scriptCreep._creepVisualScale;


        // Configure the creep's hurt effect based on its creepHurtCloudScale.
        _hurtEffect.transform.localScale = Vector3.one * _scriptCreep._creepHurtCloudScale;


        // Grab the Creep Object's CreepBehavior attachment.
        _creepBehavior = _creepObject.GetComponent<CreepBehavior>();


        // On the server, deactivate the name tag.
        if (isServerOnly)
        {
            // On a host both isServer and isClient are true, so these two branches apply only to a
            // dedicated server and a pure client.
            _creepTagPos.gameObject.SetActive(false);
        }

        // On the client, disable the rigidbody for the Creep object.
        if (isClientOnly)
        {
            // Client-only instances do not simulate physics for the base. The base position comes
            // from the network.
            _creepRB.isKinematic = true;
        }


        // Enable the creep's sub-collider.
        _creepSubCollider.enabled = true;

        // Grab the audio cache for this interactive object.
        _aSrcCache = GetComponentsInChildren<AudioSource>(true);
    }

    public void Update()
    {
        Handle_CreepNameTag();
        Update_CreepObjectPosition();
        Handle_TargetedNetObject();
        Handle_AudioCache();
    }

    /* Handle audio sources for performance. */
    private void Handle_AudioCache()
    {
        // If our audio cache is less than one length, do not continue further.
        if (_aSrcCache == null || _aSrcCache.Length == 0)
        {
            return;
        }


        // If our main player is not pressent on the client, then how are we supposed to handle audio sources?
        if(!Player._mainPlayer)
        {
            return;
        }


        // Loop through audio sources in the cache, and fade the creep's audio when they are outside of the player's room.
        for (int aSrcC = 0; aSrcC < _aSrcCache.Length; aSrcC++)
        {
            // Audio is turned off rather than faded whenever the creep is in a different scene
            // from the main player.
            _aSrcCache[aSrcC].enabled = 
                gameObject.scene == Player._mainPlayer.gameObject.scene;
        }
    }

    /* Handle pathfinding for this creep. s-*/
    [ServerCallback]
    private void Handle_TargetedNetObject()
    {
        // Do not handle any AI if we don't have a target.
        if (!_targetedNetObj) { /* Do nothing, we do not have a target. */ }
        else if (_currentCreepCondition == CreepCondition.Dead)
        {
            /* Clear pathing and targeting if we are dead.*/
            _targetedNetObj = null;
            // These are cleared every frame while the condition is Dead and a target is still set.
            // Once the target is null, the first branch runs and nothing more happens.
            _pathFindCtrl._target = null;
            _wanderBehavior._disableWanderBehavior = true;
        }
        else
        {
            // Set pathfinding to follow our target's position if we currently have a target.
            _pathFindCtrl._target = _targetedNetObj.transform;

            // Handle look at targets.
            if (_pathFindCtrl._isStoppedAndNearTarget || _pathFindCtrl._disablePathing)
            {
                // The creep only turns by itself when it has stopped near the target or pathing is
                // disabled. Otherwise the rotation is left to the pathfinder.
                HandleLookAtTarget();
            }
        }
    }


    private void Update_CreepObjectPosition()
    {
        if (!_creepObject)
        {
            return;
        }


        // If the creep is dead, attach the creepObject to the creep base so that it falls back down to the ground.
        if (_statusEntity._currentHealth <= 0)
        {
            _creepObject.transform.SetParent(transform);
            return;
        }


        // Lerp the body's position and rotation to the creep base.
        _creepObject.transform.position = Vector3.Lerp
            (_creepObject.transform.position, transform.position, 20.5f * Time.deltaTime);

        _creepObject.transform.rotation = transform.rotation;

        // Un-attach the creepObject from the creepBase.
        _creepObject.transform.SetParent(null);
    }


    /* Handle client-side creepName UI. */
    [ClientCallback]
    private void Handle_CreepNameTag()
    {
        // If our main player isn't available, don't do anything.
        if (!Player._mainPlayer)
        {
            return;
        }


        // If this interactive game object is not in the same room as the player, hide its UI.
        if(gameObject.scene != Player._mainPlayer.gameObject.scene)
        {
            _creepTagPos.gameObject.SetActive(false);
            return;
        }


        // The tag is detached so it can trail the base smoothly. Because it no longer sits under
        // the creep, OnDestroy has to destroy it separately.
        _creepTagPos.SetParent(null);
        _creepTagPos.position = Vector3.Lerp(_creepTagPos.position, transform.position, 20.5f * Time.deltaTime);

        // This hides only the text's parent. The tag object itself stays active after death,
        // unless the scene check above has hidden it.
        _creepTagText.transform.parent.gameObject.SetActive(_statusEntity._currentHealth > 0);

        // Do not attempt to handle creepName tags if the creep is dead.
        if (_statusEntity._currentHealth <= 0)
        {
            return;
        }


        float distanceToPlayer = Vector3.Distance(transform.position, Player._mainPlayer.transform.position);

        // The tag is shown only within 25.95 units of the main player.
        if (distanceToPlayer <= 25.95f)
        {
            _creepTagPos.gameObject.SetActive(true);
        }
        else
        {
            _creepTagPos.gameObject.SetActive(false);
        }



        // Set creep tag

        PlayerStats playerStats = Player._mainPlayer.GetComponent<PlayerStats>();

        int levelDifference = _creepLevel - playerStats._currentLevel;


        // Check if the creep's level is significantly lower than the player. If so, mark the creep as easy.
        if (levelDifference < -2)
        {
            _lvlDisp = string.Format("<color=lime>(lv-{0})</color>", _creepLevel);
        }


        // Otherwise, mark the creep as even.
        if (levelDifference >= -2)
        {
            _lvlDisp = string.Format("<color=yellow>(lv-{0})</color>", _creepLevel);
        }


        // Check if the creep's level is higher than the player but not signifntly. If so, mark the creep as tough.
        if (levelDifference >= 5)
        {
            _lvlDisp = string.Format("<color=orange>(lv-{0})</color>", _creepLevel);
        }


        // Check if the creep's level is significantly higher than the player. If so, mark the creep as tough.
        if (levelDifference >= 7)
        {
            _lvlDisp = string.Format("<color=red>(lv-{0})</color>", _creepLevel);
        }

        _creepTagText.text = _creepName + " <b>" + _lvlDisp + "</b>";
    }

    [ServerCallback]
    public void FixedUpdate()
    {
        // A creep that falls to y -125 or below has its health set to 0. It is not destroyed here.
        if (transform.position.y <= -125f)
        {
            _statusEntity._currentHealth = 0;
        }
    }


    [ServerCallback]
    public void Refresh_RespawnBuffer()
    {
        _respawnBuffer = false;
    }

    public void BaseCreep_OnSpawn()
    {
        if (isServer)
        {
            _statusEntity._currentHealth = _maxHealth;
            _statusEntity._currentMana = _maxMana;
            _pathFindCtrl._target = null;
            _creepRB.isKinematic = false;
            _creepSubCollider.enabled = true;
            // Pathing is held off for 1.35 seconds after spawn, which lines up with the spawn-in
            // visual effect.
            _pathFindCtrl.Disable_Pathfinding(1.35f);
            _wanderBehavior._disableWanderBehavior = false;
            _currentCreepCondition = CreepCondition.Idle;
        }


        /* Play the attract effect on respawn. */
        SpawnInEffect();


        // Initiate our behavior OnSpawn().
        _creepBehavior.Behavior_OnSpawn();
    }


    /* Apply attract animations on respawn. */
    [ClientCallback]
    public void SpawnInEffect()
    {
        if (!_creepObject)
        {
            return;
        }

        Enable_ModelRend();

        _creepAnim.CrossFade("Idle", 0.0f);
        _creepAnim.CrossFade("Empty", 0.0f, 2);

        _rendModify._RefreshScale = false;

        _creepObject.SetActive(true);
        // The model starts at zero width and depth with a tall height. RenderModify scaling is
        // turned off until Enable_RefreshScale runs 0.95 seconds later, and that call returns the
        // scale to normal.
        _creepObject.transform.localScale = new Vector3(0, 8.85f, 0);

        // The pitch is randomised slightly so that several spawns at once do not sound identical.
        _spawnInEffect.GetComponentInChildren<AudioSource>().pitch = Random.Range(0.9854382f, 1.0843763f);
        _spawnInEffect.gameObject.SetActive(true);
        _spawnInEffect.Play();


        _rendModify.GlowTintShader(Color.white);

        _rendModify.Invoke("Enable_RefreshScale", 0.95f);
    }

    public void BaseCreep_OnHurt()
    {
        _rendModify.GlowTintShader(Color.red);
        _rendModify.Enable_RefreshShader();

        _hurtEffect.Play();
        _bloodEffect.Play();

        _creepBehavior.Behavior_OnHurt();
    }

    public virtual void BaseCreep_OnDeath()
    {
        // Health of -10 or lower counts as an overkill: the model hides straight away with a blood
        // burst. Any other death leaves the model visible for 1.85 seconds first.
        if (_statusEntity._currentHealth <= -10)
        {
            _deathBloodEffect.Play();
            _deathBloodEffect.gameObject.GetComponentInChildren<AudioSource>().Play();
            _rendModify._RefreshScale = false;
            Disable_ModelRend();

        }
        else
        {
            _rendModify._RefreshScale = false;
            Invoke("Disable_ModelRend", 1.85f);
        }

        /* If our creep was already dead, do not increase exp. */
        if (_currentCreepCondition == CreepCondition.Dead)
        {
            return;
        }

        _creepBehavior.Behavior_OnDeath();
        Apply_OnDeathServerParams();
    }

    [ServerCallback]
    public void Apply_OnDeathServerParams()
    {
        Grant_PlayerExp();

        NetworkIdentity awardItemsToNetworkIdentity = Set_AwardItems_To_NetworkIdentity();
        _itemDropEntity.DropItem(_scriptCreep._itemDrops, _scriptCreep._medianCurrencyDrop, _scriptCreep._currencyDropRange, awardItemsToNetworkIdentity);

        // Targeting is cleared only after the drop, because Set_AwardItems_To_NetworkIdentity
        // reads _playerTagged. With no tagged player, the loot is dropped with a null owner and no
        // experience is granted.
        _targetedNetObj = null;
        _playerTagged = null;

        _creepRB.isKinematic = true;
        _creepSubCollider.enabled = false;

        // Reset pathfinding
        _pathFindCtrl._target = null;
        _pathFindCtrl._disablePathing = true;

        // This is set last, after experience and loot have been granted. The Dead guard in
        // BaseCreep_OnDeath relies on it to block a second award.
        _currentCreepCondition = CreepCondition.Dead;

        // The buffer is only armed when no reset is already pending. A second death inside the 3.5
        // second window therefore does not push the reset time later.
        if (!IsInvoking("Refresh_RespawnBuffer"))
        {
            _respawnBuffer = true;

            Invoke("Refresh_RespawnBuffer", 3.5f);
        }
    }

    [ServerCallback]
    public void Server_CrossFadeAnim(string _animName, float _animFadeTime, int _animLayer)
    {
        // The server plays the animation locally first, then sends it to clients. On a host, the
        // RPC plays it a second time on the same Animator.
        _creepAnim.CrossFade(_animName, _animFadeTime, _animLayer);
        Rpc_CrossFadeAnim(_animName, _animFadeTime, _animLayer);
    }

    [ClientRpc]
    public void Rpc_CrossFadeAnim(string _animName, float _animFadeTime, int _animLayer)
    {
        _creepAnim.CrossFade(_animName, _animFadeTime, _animLayer);
    }

    [ClientRpc]
    public void Rpc_CrossFadeAnim_Timed(string _animName, float _animFadeTime, int _animLayer, float _delay)
    {
        StartCoroutine(CrossFadeAnim_Timed(_delay, _animName, _animFadeTime, _animLayer));
    }

    IEnumerator CrossFadeAnim_Timed(float _time, string _animName, float _animFadeTime, int _animLayer)
    {
        // The delay is applied on each client, counted from when that client receives the RPC.
        yield return new WaitForSeconds(_time);
        _creepAnim.CrossFade(_animName, _animFadeTime, _animLayer);
    }


    private void Disable_ModelRend()
    {
        if (!_creepObject)
        {
            return;
        }

        SkinnedMeshRenderer[] _rendSkinMesh = _creepObject.GetComponentsInChildren<SkinnedMeshRenderer>();

        foreach (SkinnedMeshRenderer r in _rendSkinMesh)
        {
            if (r != null)
            {
                r.enabled = false;
            }
        }
    }
    private void Enable_ModelRend()
    {
        if (!_creepObject)
        {
            return;
        }

        // If we are a host and not in the same scene as the main player, do not enable renders.
        if(isServer && isClient)
        {
            if(Player._mainPlayer && gameObject.scene != Player._mainPlayer.gameObject.scene)
            {
                return;
            }
        }


        SkinnedMeshRenderer[] _rendSkinMesh = _creepObject.GetComponentsInChildren<SkinnedMeshRenderer>();

        foreach (SkinnedMeshRenderer r in _rendSkinMesh)
        {
            if (r != null)
            {
                r.enabled = true;
            }
        }
    }
    /* Rotate the creep to face its target. */
    private void HandleLookAtTarget()
    {
        // Reset our look at position.
        Vector3 rotationDirection = _targetedNetObj.transform.position - transform.position;

        // Fixate y on 0 so that we do not get a pitch effect.
        rotationDirection.y = 0;

        // Lerp to match position.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(rotationDirection), 25.5f * Time.deltaTime);
    }

    /* Load the creep's parameters from the scriptable in memory. */
    private void LoadScriptableCreepData()
    {
        /* Set our creep's level integer.*/
        _creepLevel = _scriptCreep._creepLevel;


        /* Set combat element data. */
        _combatElement = _scriptCreep._combatElement;


        /* Set our creep's hostility condition.*/
        _creepHostilityCondition = _scriptCreep._creepHostilityCondition;

        /* Figure out our creep's growth values via it's creepLevel to calculate max health.*/
        /* This formula is mirrored on 'PlayerStats>CalculateStats'.*/
        float creepLevelGrowth = Mathf.Pow(GameManager._current._statLogics._maxHealth_Mod, _creepLevel);

        /* Set new max health values.*/
        int computedM_Health = (int)Mathf.Floor(GameManager._current._statLogics._baseMaxHealth * creepLevelGrowth);

        /*This value will only be added to the multiplied health.*/
        int baseMaxHealth = (computedM_Health + 15);

        /* Calculate our max health.*/
        int finalMaxHealth = (int)(_scriptCreep._healthMultiplier * baseMaxHealth / 1.35f) + 5;
        _MaxHealth = finalMaxHealth;

        /* Do the same as above except with mana.*/
        int finalMaxMana = (int)(_scriptCreep._manaMultiplier * _creepLevel / 1.35f) + 5;
        // The setter raises any value of 0 or less to 1. A negative multiplier therefore still
        // leaves at least 1 max mana.
        _MaxMana = finalMaxMana;


        if (isServer)
        {
            // Current health and mana are set only on the server. Clients compute the same max
            // values but never write the current values.
            _creepName = _scriptCreep._creepName;
            _statusEntity._currentHealth = _maxHealth;
            _statusEntity._currentMana = _maxMana;
        }


        ///-----------------------------------------------------///
        ///     Secondary Stats Implementations                 ///
        ///-----------------------------------------------------///

        /*Calculate creep's attack values.*/
        int finalAttack = (int)(_scriptCreep._attackMultiplier * _creepLevel / 1.35f) + 1;
        _attack = finalAttack;

        /*Calculate creep's defense values.*/
        int finalDefense = (int)(_scriptCreep._defenseMultiplier * _creepLevel / 1.65) + 1;
        _defense = finalDefense;

        /*Calculate creep's evasion values.*/
        float _evasionChanceBaseline = 0.1f;
        // Evasion is 0.1 multiplied by the creep's multiplier. For example, a multiplier of 1.5
        // gives 0.15.
        float finalEvasionChance = _evasionChanceBaseline * _scriptCreep._evasionChanceMultiplier;
        _evasionChance = finalEvasionChance;
    }
    
    private void SetBehaviorStates()
    {
        // Wander settings are server-only, since the AI movement runs on the server.
        if (!isServer)
        {
            return;
        }


        /* Handle Wandering */

        _wanderBehavior.enabled = _scriptCreep._wanderingCreep;

        _wanderBehavior._wanderingRadius = _scriptCreep._wanderingRadius;
        _wanderBehavior._wanderResetFloor = _scriptCreep._wanderResetFloor;
        _wanderBehavior._wanderResetCeiling = _scriptCreep._wanderResetCeiling;
    }

    private void Grant_PlayerExp()
    {
        if (!_playerTagged)
        {
            return;
        }

        PlayerStats playerTagged_Stats = _playerTagged.GetComponent<PlayerStats>();

        StatLogics statLogics = GameManager._current._statLogics;

        int experienceGain = 0;

        /* Sort through the ExpGain table. Find the expGain which matches our creep's level. */
        for (int y = 0; y < statLogics._expGainTable._expGains.Length; y++)
        {
            ExperienceGain expGain = statLogics._expGainTable._expGains[y];

            if (_creepLevel >= expGain._levelRange_floor)
            {
                if (_creepLevel <= expGain._levelRange_ceiling)
                {

                    /* Determine our lvlReq based on mainLevel_Basereq and GrowthModifier -> formula mirrored on player experience for optmiziation. */
                    float lvlReq_growth = Mathf.Pow(statLogics._mainLevel_GrowthModifier, _creepLevel);
                    // Example: a base of 100 and a growth of 1.1 at level 3 gives floor(133.1) =
                    // 133. At a 20% gain percentage that becomes (int)(0.2 * 133) = 26.
                    int lvlReq = (int)Mathf.Floor(statLogics._mainLevel_BaseExperience * lvlReq_growth);

                    experienceGain = lvlReq;


                    /* Find the experience gain percentage based on the data */
                    float experienceGainPercentage = expGain._experienceGainPercentage / 100f;

                    /* Modify the experience gain */
                    experienceGain = (int)(experienceGainPercentage * experienceGain);

                    break;
                }
            }
        }


        /* Get the experience gain */
        experienceGain = (int)(experienceGain * _scriptCreep._experienceMultiplier);


        /* Give the player the bonus exp. */
        playerTagged_Stats.GainExp(experienceGain, _creepLevel);
    }

    private NetworkIdentity Set_AwardItems_To_NetworkIdentity()
    {
        if (_playerTagged)
        {
            return _playerTagged.netIdentity;
        }
        else
        {
            return null;
        }
    }




}
