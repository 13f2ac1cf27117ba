using System.Collections.Generic;
using UnityEngine;
using Mirror;
using TMPro;

public partial class PlayerCasting : NetworkBehaviour {
    // PLAYER CASTING - HANDLES SKILLS/ABILITIES/SPELLS THROUGH A COMMON USE TIMER (A GLOBAL COOLDOWN)
    private Player _player = null;
    private StatusEntity _pStatus = null;
    private PlayerCombat _pCombat = null;
    private PlayerStats _pStats = null;
    private PlayerTargeting _pTargeting = null;
    private PlayerVisual _pVisual = null;

    void Awake() {
        _player = GetComponent<Player>();
        _pStatus = GetComponent<StatusEntity>();
        _pCombat = GetComponent<PlayerCombat>();
        _pTargeting = GetComponent<PlayerTargeting>();
        _pVisual = GetComponent<PlayerVisual>();
        _pStats = GetComponent<PlayerStats>();
    }

    // ~ PLAYER SKILLS
    public List<ScriptableSkill> _skillLibrary = new List<ScriptableSkill>();
    [Header("Player Caster Loadout")]
    public ScriptableSkill[] _skillLoadout = new ScriptableSkill[6];
    public ScriptableSkill _currentCastSkill = null;
    public bool _isCasting = false;
    bool _initCastInterruptInput = false;
    [Header("Casting Effect")]
    public PlayerCastEffect _playerCastEffect = null;
    float _castTimer = 0f;
    [Header("Ability Global Cooldown")]
    public float _globalCooldown = 0.25f;     // defines how limiting the use of skills/abilities is to the player, skills are on cooldown by default, this can be shortened through cooldown reduction effect
    public float _cooldownTimer = 0f;
    public bool _underGlobalCooldown = false;
    // ~ PLAYER SKILLS

    public List<SkillStruct> _playerSkillStructs = new List<SkillStruct>();     // sends our combined struct to server
    public readonly SyncList<SkillStruct> _syncSkills = new SyncList<SkillStruct>(); // syncs our individual skill structs from server to clients

    [Header("Player Casting Profile / Sync")]
    public PlayerCasting_SkillsProfile _playerCastProfile;

    /// <summary>
    /// The callback is hooked in Start and then replayed for entries already in the list, so a
    /// client that joins late still runs OnSkillsUpdated for skills synced before it subscribed.
    /// </summary>
    void Start() {
        _syncSkills.Callback += OnSkillsUpdated;
        for (int i = 0; i < _syncSkills.Count; i++) {
            OnSkillsUpdated(SyncList<SkillStruct>.Operation.OP_ADD, i, new SkillStruct(), _syncSkills[i]);
        }
    }

    /// <summary>
    /// Order matters: general skills are added first, then racial skills, and
    /// SkillStruct._skillLibraryIndex relies on this order being the same on every machine. The
    /// base class and sub class arguments are not read here, so null is accepted for them.
    /// </summary>
    public void Init_SkillLibrary(ScriptablePlayerRace _scriptRace, ScriptablePlayerBaseClass _scriptBaseClass, ScriptablePlayerSubClass _scriptSubClass) {
        StatLogics _statLogics = GameManager._current._statLogics;
        for (int i = 0; i < _statLogics._freelancerGeneralSkills.Length; i++) {
            _skillLibrary.Add(_statLogics._freelancerGeneralSkills[i]);
        }

        for (int i = 0; i < _scriptRace._racialFreelancerSkills.Length; i++) {
            _skillLibrary.Add(_scriptRace._racialFreelancerSkills[i]);
        }
    }

    [TargetRpc]
    public void Target_Client_InitSkillLibrary(string _raceTag, string _classTag, string _subClassTag) {
        // On a host the server side has already filled the library, and running it again would
        // append every skill a second time and shift no indexes but double the list.
        if (isServer) { // Host
            return; // Already Initialized
        }
        // Client
        ScriptablePlayerRace _scriptRace = GameManager._current.LocateRace(_raceTag);
        Init_SkillLibrary(_scriptRace, null, null);
    }

    [Command]
    public void Cmd_UpgradeSkillRank(int _index) { // is used when a player wants to upgrade a skill rank
        // Both lists are checked because the index reads from _playerSkillStructs but writes into
        // _syncSkills; a client can send any int.
        if (_index < 0 || _index >= _playerSkillStructs.Count || _index >= _syncSkills.Count) {
            return; // No Such Skill
        }

        if (_pStats._currentSkillPoints <= 0) {
            return; // Need More Skill Points
        }

        // The new rank comes from _playerSkillStructs, not _syncSkills, so repeated upgrades only
        // go past old rank + 1 if that list is updated elsewhere.
        int _newRank = _playerSkillStructs[_index]._rank + 1;
        SkillStruct _skill = new SkillStruct {
            _skillLibraryIndex = _playerSkillStructs[_index]._skillLibraryIndex, // inherits old skill library index
            _rank = _newRank, // updates rank to the new rank
            _loadoutIndex = _playerSkillStructs[_index]._loadoutIndex, // inherits old loadout index
            _isAppliedToLoadout = _playerSkillStructs[_index]._isAppliedToLoadout // inherits old is applied to loadout condition
        };
        // The struct is replaced whole because a SyncList only notices assignment of an element,
        // not a change to a field inside a copy.
        _syncSkills[_index] = _skill; // Syncs to ALL Clients
        _pStats._currentSkillPoints -= 1;

        // on server, this will call the OnSkillsUpdated function with the given parameters
    }

    public void Apply_ToSkillProfile() {
        if (!isLocalPlayer) {
            return;
        }
        _playerCastProfile._skillStructs = _playerSkillStructs.ToArray();
    }

    void Update() {
        Handle_SkillControl();
        Handle_ChannelCasting();
        Handle_GlobalCoolDown();
    }

    [ClientCallback]
    public void Handle_SkillControl() {
        if (!_player.isLocalPlayer) {
            return;
        }

        if (_player._bufferingStatus) { // player is loading scene, freeze status
            return;
        }

        if (_player._inChat) {  // cant use skills while in chat input
            return;
        }

        if (_player._inUI) {    // cant use skills while using UI
            return;
        }

        // list of control inputs for skill cast for actionbar 0-5
        if (Input.GetKeyDown(InputControlManager.current.actionBar_0)) { Client_SelectSkill(0); }
        if (Input.GetKeyDown(InputControlManager.current.actionBar_1)) { Client_SelectSkill(1); }
        if (Input.GetKeyDown(InputControlManager.current.actionBar_2)) { Client_SelectSkill(2); }
        if (Input.GetKeyDown(InputControlManager.current.actionBar_3)) { Client_SelectSkill(3); }
        if (Input.GetKeyDown(InputControlManager.current.actionBar_4)) { Client_SelectSkill(4); }
        if (Input.GetKeyDown(InputControlManager.current.actionBar_5)) { Client_SelectSkill(5); }
        // list of control inputs for skill cast for actionbar 0-5
    }

    /// <summary>
    /// Client-side checks only give the player feedback; Cmd_InitSkill repeats the mana, slot and
    /// idle checks on the server. Check order decides which prompt shows when several apply, with
    /// death first.
    /// </summary>
    [ClientCallback]
    public void Client_SelectSkill(int _index) { // doesn't trigger certain conditions
        if (_player._currentPlayerCondition == PlayerCondition.Dead) {
            CallErrorPrompt("You're Dead");
            return;
        }

        if (_underGlobalCooldown) { // if we're on global cool down then do nothing
            CallErrorPrompt("On Cooldown");
            return;
        }

        if (_player.GetComponent<PlayerMove>()._movementLockType != MovementLockType.None) {
            CallErrorPrompt("Stunned");
            return;
        }

        if (_skillLoadout[_index] == null) { // if we pressed the key for a skill that we havent set in our loadout
            CallErrorPrompt("No Skill");
            return;
        }

        if (_player._currentPlayerAction != PlayerAction.Idle) { // if player isnt idle / has some other action rather than idle/casting
            CallErrorPrompt("Not Ready");
            return;
        }

        if (GetComponent<PlayerCombat>()._isChargingWeapon) {    // is recharging weapon action
            CallErrorPrompt("Busy");
            return;
        }

        if (_skillLoadout[_index]._requireTarget && _pTargeting._syncSelectedEntity == null) {
            CallErrorPrompt("No Target");
            return;
        }

        if (_pStatus._currentMana < _skillLoadout[_index]._manaCost) {   // If we dont have enough mana
            CallErrorPrompt("Not Enough Mana");
            return;
        }

        // Cast state and the global cooldown are set locally right away without waiting for the
        // server, so a second key press in the same frames is refused even before the command
        // arrives.
        _currentCastSkill = _skillLoadout[_index];
        _isCasting = true;
        Cmd_InitSkill(_index);

        _cooldownTimer = _globalCooldown; // put player on global cool down
        _underGlobalCooldown = true;
    }

    [Command]
    public void Cmd_InitSkill(int _index) {
        // Runs on the server with a client-supplied index, so it is range checked here before any
        // array read.
        if (_index < 0 || _index >= _skillLoadout.Length || _skillLoadout[_index] == null) { // no skill in this loadout slot
            return;
        }

        if (_pStatus._currentMana < _skillLoadout[_index]._manaCost) {   // If we dont have enough mana
            return;
        }

        if (_player._currentPlayerAction != PlayerAction.Idle) { // if player isnt idle / has some other action rather than idle/casting
            return;
        }
        // Setting Casting here is what makes a second Cmd_InitSkill fail the idle check until the
        // cast finishes or is interrupted.
        _player._currentPlayerAction = PlayerAction.Casting;
        _pCombat._currentSheathCondition = WeaponSheathCondition.Sheathed;
        _skillLoadout[_index].Init_SkillInput(_pStatus);
        Rpc_StartCastChannelEffect(_index);
    }

    [ClientRpc]
    void Rpc_StartCastChannelEffect(int _index) {
        _playerCastEffect.Play_ChannelEffect(_skillLoadout[_index]);
    }

    [ServerCallback]
    public void Cast_Skill(ScriptableSkill _skill) {
        _currentCastSkill = _skill;
        _isCasting = true;
    }

    void Handle_GlobalCoolDown() {
        // The value is read from GameManager each frame, so the inspector default of 0.25 is
        // overwritten on the first Update.
        _globalCooldown = GameManager._current._statLogics._skillGlobalCooldown;
        _underGlobalCooldown = _cooldownTimer > 0f;

        if (_underGlobalCooldown) {
            if (_cooldownTimer > 0f) {
                _cooldownTimer -= Time.deltaTime;
            }

            if (_cooldownTimer <= 0) {
                _cooldownTimer = 0f;
            }
        }
    }

    /// <summary>
    /// Runs on every instance; on clients the timer only drives the interrupt input, since
    /// Server_CastSkill and Server_InterruptCast are ServerCallback and do nothing off the server.
    /// </summary>
    void Handle_ChannelCasting() {
        if (_player._bufferingStatus) {
            return;
        }

        if (!_isCasting) {
            _castTimer = 0f;
        }

        if (_currentCastSkill) {
            _castTimer += Time.deltaTime;
        } else { return; }

        if (_pStatus._currentHealth <= 0) { // player died
            Server_InterruptCast();
            // Server_InterruptCast clears _currentCastSkill on the server, so this return stops
            // the null skill being read below.
            if (!_currentCastSkill) {
                return;
            }
        }

        // Example: with _castTime 1.5 and about 60 frames per second, the skill fires on roughly
        // the 90th frame after casting starts.
        if (_castTimer < _currentCastSkill._castTime) {
            Handle_CastingControl();
        } else {
            Server_CastSkill();
        }
    }

    [ClientCallback]
    void Handle_CastingControl() {
        if (!isLocalPlayer) {
            return;
        }

        // Stops the command being sent every frame while a key is pressed again; cleared in
        // Reset_CastConditions.
        if (_initCastInterruptInput) {  // already sent interrupt input
            return;
        }

        InputControlManager _control = InputControlManager.current;
        bool _interruptInput = Input.GetKeyDown(_control.attack) || Input.GetKeyDown(_control.dash) || Input.GetKeyDown(_control.interact);
        if (_control.axisType == AnalogAxisType.Axis_Mouse && _interruptInput) {
            _initCastInterruptInput = true;
            Cmd_InitCastInterrupt();
        }
    }

    [Command]
    public void Cmd_InitCastInterrupt() {
        Server_InterruptCast();
    }

    [ServerCallback]
    public void Server_InterruptCast() {
        _player._currentPlayerAction = PlayerAction.Idle;
        Rpc_Client_InterruptCast();
        Reset_CastConditions();
    }

    [ClientRpc] // send to all clients
    void Rpc_Client_InterruptCast() {
        _playerCastEffect.Play_InterruptEffect();
        Reset_CastConditions();
    }

    [ServerCallback]
    public void Server_CastSkill() {   // server cmd
        if (!_currentCastSkill) {
            return;
        }

        _player._currentPlayerAction = PlayerAction.Idle;
        _currentCastSkill.Init_SkillBehavior(_pStatus);
        // The host also gets Rpc_Client_CastSkill, which returns early there, so the effect is
        // played here for the server side.
        _playerCastEffect.Play_CastEffect();
        Rpc_Client_CastSkill(_currentCastSkill._skillName);
        Reset_CastConditions();
    }

    [ClientRpc] // send to all clients
    void Rpc_Client_CastSkill(string _skillName) {
        // Clients find the skill by name and not by loadout slot, so the name must be unique in
        // GameManager's skill lookup.
        if (isServer) { return; } // Already Casted On Server/Host
        // Client
        ScriptableSkill _scriptSkill = GameManager._current.LocateSkill(_skillName);
        if (!_scriptSkill) { return; }
        _scriptSkill.Init_SkillBehavior(_pStatus);
        _playerCastEffect.Play_CastEffect();
        Reset_CastConditions();
    }

    void Reset_CastConditions() {
        _initCastInterruptInput = false;
        _playerCastEffect.Stop_ChannelEffect();
        _currentCastSkill = null;
        _isCasting = false;
        _castTimer = 0f;
    }

    internal static void CallErrorPrompt(string _errorString) {
        ErrorPromptTextManager.current.Init_ErrorPrompt(_errorString ?? "");
    }
}
