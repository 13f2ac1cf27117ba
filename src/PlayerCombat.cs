/*
 * Runs a networked player's combat each frame, with Mirror carrying the requests. The owning
 * client reads input and sends commands, and the server sets the Attacking action and the synced
 * sheath and alt-weapon flags. Update first counts down the server attack window and the client
 * command and combo timers. It then resolves the active weapon from the equipment slots, and only
 * after that handles sheathing, quick swapping and melee, ranged or magic attack input. Hooks on
 * the two SyncVars update the weapon display and sheath animations on every instance, while
 * interrupts flow from the server to clients through RPCs.
 */
using Mirror;
using UnityEngine;

public class PlayerCombat : NetworkBehaviour
{
    private Player _player;
    private PlayerMove _pMove;
    private PlayerInventory _pInventory;
    private PlayerEquipment _pEquipment;
    private PlayerVisual _pVisual;
    private PlayerSound _pSound;
    private PlayerStats _pStats;
    /// <summary>
    /// Server-side countdown of the attack window opened by Cmd_InitAttackAction; once it runs out,
    /// the player returns to Idle unless air-attacking.
    /// </summary>
    private float _currentAttackConditionBuffer;
    /// <summary>
    /// Client countdown started after a sheathe, unsheathe or quick swap request. It drains at 0.1
    /// per second, so the default 0.65 lasts about 6.5 seconds.
    /// </summary>
    private float _currentCommandTimer;
    /// <summary>
    /// Mirrors whether _currentCommandTimer is still positive. While true it blocks further sheathe
    /// and quick swap input.
    /// </summary>
    private bool _commandBuffer;

    /// <summary>
    /// The latest equipment entries tagged "Weapon", "Alt Weapon" and "Shield", rescanned every
    /// frame. Each one keeps its previous value when no entry carries its tag.
    /// </summary>
    [HideInInspector] public EquipData _foundWeaponEquip;
    [HideInInspector] public EquipData _foundAltWeaponEquip;
    [HideInInspector] public EquipData _foundShieldEquip;

    /// <summary>
    /// Changed only by Cmd_SheatheWeapon on the server; its hook plays the matching animation on
    /// each instance. Attack input is ignored unless this is Unsheathed.
    /// </summary>
    [Header("Weapon Sheathing")]
    [SyncVar(hook = nameof(OnWeaponSheatheChange))]
    public WeaponSheathCondition _currentSheathCondition = WeaponSheathCondition.Sheathed;
    /// <summary>
    /// Copied into _currentCommandTimer after each accepted command. Because that timer drains at a
    /// tenth of real time, the wait is ten times this value.
    /// </summary>
    [SerializeField] private float _commandBufferTimer = 0.65f;

    /// <summary>
    /// The swing state supplies the attack clip suffix, which is its integer value plus one. For
    /// magic weapons it also serves as the charge level, and it returns to Swing_One whenever the
    /// combo reset buffer empties.
    /// </summary>
    [Header("Player Combat Params")]
    public SwingState _currentSwingState = SwingState.Swing_One;
    public ScriptableWeaponType _scriptableWeaponType = null;
    /// <summary>
    /// Lets the combo reset buffer decay. Magic handling turns it off so a charge level built up
    /// while holding is not reset by the decay.
    /// </summary>
    private bool _allowComboResetBuffer = true;
    /// <summary>
    /// Minimum seconds between attacks. It and the combo buffer maximum are overwritten from the
    /// weapon type by UsingWeapon and UnEquipping.
    /// </summary>
    private float _attackSwingCooldown = 0.8f;
    private float _maxComboResetBuffer = 1.35f;
    /// <summary>
    /// Refilled to _maxComboResetBuffer on each melee attack and drained at 1.25 per second, so
    /// 1.35 leaves about 1.08 seconds to continue the combo.
    /// </summary>
    private float _currentComboResetBuffer = 0f;
    /// <summary>
    /// Holds the earliest Time.time at which the next attack may start: the time of the last attack
    /// plus _attackSwingCooldown.
    /// </summary>
    private float _lastClickedTime = 0f;
    /// <summary>
    /// While true it blocks new melee attacks and keeps the server from clearing the Attacking
    /// action. It also makes the next grounded frame play the landing sequence.
    /// </summary>
    public bool _isAirAttacked = false;

    /// <summary>
    /// Filled from the active equipment slot each frame; null means unarmed.
    /// </summary>
    [Header("Equipped Weaponry")]
    public ScriptableWeapon _equippedWeapon = null;
    public ScriptableShield _equippedShield = null;
    /// <summary>
    /// Selects the alt slot instead of the main weapon slot. It is flipped only on the server by
    /// Cmd_QuickSwapWeapon and shown on each instance by its hook.
    /// </summary>
    [SyncVar(hook = nameof(OnAltWeaponChange))]
    public bool _isUsingAltWeapon = false;
    /// <summary>
    /// While unarmed, the melee handler still runs and uses clip handles from
    /// _scriptableWeaponType, which keeps the last weapon type.
    /// </summary>
    private bool _isUnarmed = true;

    [Header("Melee Weapon Params")]
    public Collider _meleeHitBox = null;
    public Collider _meleeJumpHitBox = null;
    /// <summary>
    /// UsingWeapon copies damage type, weight and element into these two colliders.
    /// </summary>
    [SerializeField] private DamageCollider _meleeDamageCollider = null;
    [SerializeField] private DamageCollider _meleeJumpDamageCollider = null;

    [Header("Ranged Weapon Params")]
    public Transform _rangeWeaponBulletPos = null;
    /// <summary>
    /// One slot per swing-state index. UsingWeapon fills the slots with spawned particle
    /// projectiles for ranged and magic weapons, and UnEquipping empties them.
    /// </summary>
    [SerializeField] private ParticleSystem[] _rangeProjectileParticles = null;

    [Header("Magic Weapon Params")]
    public bool _isChargingWeapon = false;
    /// <summary>
    /// Seconds held since the last charge step; it is cleared on each step, on release and on
    /// interrupt.
    /// </summary>
    private float _currentMagicChargeBuffer = 0f;

    /// <summary>
    /// Caches the sibling components that every other method uses. Both hit boxes start disabled,
    /// and in this class they are only ever disabled again, on interrupt.
    /// </summary>
    private void Awake()
    {
        _player = GetComponent<Player>();
        _pMove = GetComponent<PlayerMove>();
        _pInventory = GetComponent<PlayerInventory>();
        _pEquipment = GetComponent<PlayerEquipment>();
        _pVisual = GetComponent<PlayerVisual>();
        _pSound = GetComponent<PlayerSound>();
        _pStats = GetComponent<PlayerStats>();
        _meleeHitBox.enabled = false;
        _meleeJumpHitBox.enabled = false;
    }
    /// <summary>
    /// Order matters. Timers update first so the command buffer reflects this frame, and equipment
    /// resolves before any handler reads _equippedWeapon or _scriptableWeaponType. Sheathing runs
    /// before combat, so a frame that sends an unsheathe request does not also attack, because the
    /// synced sheath state only changes when the server responds.
    /// </summary>
    private void Update()
    {
        Server_AttackConditionBuffer();
        Client_HandleLocalBuffers();
        Handle_EquippedWeaponry();
        Handle_WeaponSheatheControl();
        Handle_QuickSwapWeaponControl();
        Handle_CombatControl();
    }

    /// <summary>
    /// Timer controller for player attack action and condition.
    /// Used for receiving and accepting attack commands from combat controls.
    /// </summary>
    [ServerCallback]
    private void Server_AttackConditionBuffer()
    {
        // The else branch runs only on a frame that starts with the buffer spent. With a buffer of
        // 0.5, the player is set Idle on the first frame after about half a second.
        if (_currentAttackConditionBuffer > 0f) { _currentAttackConditionBuffer -= Time.deltaTime; }
        else if (_player._currentPlayerAction == PlayerAction.Attacking)
        {
            // During an air attack the player stays Attacking after the buffer runs out.
            if (!_isAirAttacked)
            {
                _player._currentPlayerAction = PlayerAction.Idle;
                _currentAttackConditionBuffer = 0f;
            }
        }
    }

    /// <summary>
    /// Responsible for local controlled buffers, These are buffers which only get called locally, and locally on nearby networked players.
    /// I.e: When a player hits an enemy and nearby players buffers should be updated locally.
    /// self controlled player buffers should also be updated locally.
    /// </summary>
    [ClientCallback]
    private void Client_HandleLocalBuffers()
    {
        // Read before the decrement, so the buffer stays true on the frame in which the timer
        // crosses zero and clears on the next one.
        _commandBuffer = _currentCommandTimer > 0f;
        if (_currentCommandTimer > 0f) { _currentCommandTimer -= 0.1f * Time.deltaTime; }
        if (_allowComboResetBuffer)
        {
            // The zero check runs every frame, so whenever decay is allowed and the buffer is
            // empty, the swing state is held at Swing_One.
            if (_currentComboResetBuffer > 0) { _currentComboResetBuffer -= 1.25f * Time.deltaTime; }
            if (_currentComboResetBuffer <= 0)
            {
                _currentComboResetBuffer = 0f;
                _currentSwingState = SwingState.Swing_One;
            }
        }
    }


    /// <summary>
    /// Response for handling, receiving and initializing currently equipped melee weapon data.
    /// </summary>
    private void Handle_EquippedWeaponry()
    {
        // If two slots share a tag, the later one wins.
        for (int i = 0; i < _pEquipment._equips.Length; i++)
        {
            if (_pEquipment._equips[i]._equipTag == "Weapon") { _foundWeaponEquip = _pEquipment._equips[i]; }
            if (_pEquipment._equips[i]._equipTag == "Alt Weapon") { _foundAltWeaponEquip = _pEquipment._equips[i]; }
            if (_pEquipment._equips[i]._equipTag == "Shield") { _foundShieldEquip = _pEquipment._equips[i]; }
        }
        // The active slot follows the synced alt flag, so each frame either configures the weapon
        // or resets to unarmed through UnEquipping.
        bool weaponEquipped = _isUsingAltWeapon ? _foundAltWeaponEquip._scriptableEquip != null : _foundWeaponEquip._scriptableEquip != null;
        if (weaponEquipped) { UsingWeapon(); }
        else UnEquipping();

        bool shieldEquipped = _foundShieldEquip._scriptableEquip != null;
        // The cast requires the shield slot to hold a ScriptableShield.
        if (shieldEquipped) { _equippedShield = (ScriptableShield)_foundShieldEquip._scriptableEquip; }
        else _equippedShield = null;
    }


    /// <summary>
    /// Responsible for handling player who has weapon drawn and player who doesn't have weapon drawn,
    /// and client-side controls for quickswapping between combat weapons.
    /// </summary>
    [ClientCallback]
    private void Handle_QuickSwapWeaponControl()
    {
        if (!isLocalPlayer) { return; }
        if (_player._bufferingStatus) { return; }
        if (_player._inChat) { return; }
        if (_isChargingWeapon) { return; }
        if (Input.GetKeyDown(KeyCode.Q))
        {
            // The checks run in order, so only one prompt shows: a busy action first, then a
            // pending command, then a movement lock, then death.
            if (_player._currentPlayerAction != PlayerAction.Idle) // Alert
            {
                ErrorPromptTextManager.current.Init_ErrorPrompt("Busy");
            }
            else if (_commandBuffer) // Alert
            {
                ErrorPromptTextManager.current.Init_ErrorPrompt("Busy");
            }
            else if (_pMove._movementLockType != MovementLockType.None) // Alert
            {
                ErrorPromptTextManager.current.Init_ErrorPrompt("Stunned");
            }
            else if (_player._currentPlayerCondition == PlayerCondition.Dead) // Alert
            {
                ErrorPromptTextManager.current.Init_ErrorPrompt("You're Dead");
            }
            else
            {
                // The swing state, sound and command timer change locally at once. The alt flag
                // itself changes only when the server updates the SyncVar.
                Cmd_QuickSwapWeapon();
                _currentSwingState = SwingState.Swing_One;
                _pSound._aSrcPlayerUI.PlayOneShot(_pSound._weaponQuickSwitchSfx, 0.45f);
                _currentCommandTimer = _commandBufferTimer;
            }
        }
    }

    /// <summary>
    /// Server command for player to quickswap, activated by the client and responded by the server.
    /// </summary>
    [Command] private void Cmd_QuickSwapWeapon()
    {
        // Flips the synced flag on the server, where the hook carries the change to clients, then
        // recalculates stats in either case.
        if (_isUsingAltWeapon)
        {
            _isUsingAltWeapon = false;
            if (_foundAltWeaponEquip._scriptableEquip)
            {
                _pVisual._playerRaceModel.Apply_WeaponDisplay((ScriptableWeapon)_foundWeaponEquip._scriptableEquip);
            }
        }
        else
        {
            _isUsingAltWeapon = true;
            if (_foundAltWeaponEquip._scriptableEquip)
            {
                _pVisual._playerRaceModel.Apply_WeaponDisplay((ScriptableWeapon)_foundAltWeaponEquip._scriptableEquip);
            }
        }
        _pStats.Apply_StatCalculations();
    }

    /// <summary>
    /// Response to the SyncVar, client and server; sets a filled isUsingAltWeapon bool which has been quickswapped.
    /// </summary>
    private void OnAltWeaponChange(bool _oldBool, bool _newBool)
    {
        // Without an alt weapon there is nothing to switch between, so the displayed weapon is
        // left unchanged.
        if (!_foundAltWeaponEquip._scriptableEquip) { return; }
        if (_newBool)
        {
            _pVisual._playerRaceModel.Apply_WeaponDisplay((ScriptableWeapon)_foundAltWeaponEquip._scriptableEquip);
        }
        else _pVisual._playerRaceModel.Apply_WeaponDisplay((ScriptableWeapon)_foundWeaponEquip._scriptableEquip);
    }



    /// <summary>
    /// Server command for player to un-sheathe their weapon, activated by the client and responded by the server.
    /// </summary>
    [Command]
    private void Cmd_SheatheWeapon(WeaponSheathCondition _sheatheType)
    {
        // The server only stores the requested state; the SyncVar hook plays the animations.
        _currentSheathCondition = _sheatheType;
    }

    /// <summary>
    /// Response to the SyncVar, client and server; sets a filled variable which carries value WeaponSheathCondition, which dictacts the unsheathing / sheathing of weapon.
    /// </summary>
    private void OnWeaponSheatheChange(WeaponSheathCondition oldValue, WeaponSheathCondition newValue)
    {
        // Both clips cross-fade on the Action layer with no blend time, and a null clip handle
        // becomes an empty string. Unsheathing also sets the race model's eye condition, but only
        // when the model exists.
        if (newValue == WeaponSheathCondition.Unsheathed) { _pVisual.Local_CrossFadeAnim(_scriptableWeaponType._weaponTypeSheatheClipHandle ?? "", 0f, (int)VisualLayerIndex.Action); }
        if (newValue == WeaponSheathCondition.Sheathed) { _pVisual.Local_CrossFadeAnim(_scriptableWeaponType._weaponTypeUnsheatheClipHandle ?? "", 0f, (int)VisualLayerIndex.Action); }
        if (newValue == WeaponSheathCondition.Unsheathed) { if (_pVisual._playerRaceModel) { _pVisual._playerRaceModel.Set_EyeCondition(EyeCondition.Pissed, 0.95f); } }
    }


    /// <summary>
    /// It is not programmed to allow player to combat and un-sheathe at the same time.
    /// Wait until status.Idle, has conditioned to NOT be isCharging weapon & Not casting.
    /// Responsible for handling player combat action toggles.
    /// Client controlled player combat toggle responded by the server.
    /// </summary>
    [ClientCallback]
    private void Handle_WeaponSheatheControl()
    {
        // Any non-Idle action, movement lock, buffering, charge, chat or pending command blocks
        // sheathe input entirely.
        if (!isLocalPlayer) { return; }
        if (_player._currentPlayerAction != PlayerAction.Idle) { return; }
        if (_pMove._movementLockType != MovementLockType.None) { return; }
        if (_player._bufferingStatus) { return; }
        if (_isChargingWeapon) { return; }
        if (_player._inChat) { return; }
        if (_commandBuffer) { return; }

        // While sheathed, holding attack outside UI or pressing Z requests the weapon drawn. Each
        // request starts the command timer and ends this frame's handling.
        if (_currentSheathCondition == WeaponSheathCondition.Sheathed)
        {
            // Resetting the combo every frame while sheathed makes drawing the weapon start from
            // the first swing.
            _currentSwingState = SwingState.Swing_One;
            if (Input.GetKey(InputControlManager.current.attack) && !_player._inUI)
            {
                Cmd_SheatheWeapon(WeaponSheathCondition.Unsheathed);
                _currentCommandTimer = _commandBufferTimer;
                return;
            }
            else if (Input.GetKeyDown(KeyCode.Z))
            {
                Cmd_SheatheWeapon(WeaponSheathCondition.Unsheathed);
                _currentCommandTimer = _commandBufferTimer;
                return;
            }
        }
        if (_currentSheathCondition == WeaponSheathCondition.Unsheathed)
        {
            // Pressing Z while the weapon is drawn requests sheathing.
            if (Input.GetKeyDown(KeyCode.Z))
            {
                Cmd_SheatheWeapon(WeaponSheathCondition.Sheathed);
                _currentCommandTimer = _commandBufferTimer;
            }
        }
    }

    /// <summary>
    /// Control input to interupt combat.
    /// </summary>
    [ServerCallback]
    public void Server_InterruptCombat()
    {
        // The server clears the hit boxes and the air-attack flag on its copy, tells every client
        // to reset the charge effect, and then tells them to reset their local combat state.
        _pVisual.Local_CrossFadeAnim("Empty", 0f, (int)VisualLayerIndex.Visual);
        _meleeHitBox.enabled = false;
        _meleeJumpHitBox.enabled = false;
        _isAirAttacked = false;
        Rpc_WeaponChargeDisplay(SwingState.Swing_One);
        Rpc_InterruptCombat();
    }

    [ClientRpc]
    private void Rpc_InterruptCombat()
    {
        // Clients also reset the swing state and any magic charge, which only the client-side
        // handlers build up.
        _currentSwingState = SwingState.Swing_One;
        _pVisual.Local_CrossFadeAnim("Empty", 0f, (int)VisualLayerIndex.Visual);
        _meleeHitBox.enabled = false;
        _meleeJumpHitBox.enabled = false;
        _isAirAttacked = false;
        _currentMagicChargeBuffer = 0f;
        _isChargingWeapon = false;
    }

    [Command]
    public void Cmd_InterruptCombat()
    {
        // Lets the owning client request an interrupt that the server then carries out.
        Server_InterruptCombat();
    }

    /// <summary>
    /// Client input for all combat weapon types.
    /// </summary>
    [ClientCallback]
    private void Handle_CombatControl()
    {
        // Input reaches the weapon handlers only when the weapon is drawn, the player is not
        // casting and movement is not locked.
        if (!isLocalPlayer) { return; }
        if (_player._bufferingStatus) { return; }
        if (_currentSheathCondition != WeaponSheathCondition.Unsheathed) { return; }
        if (_player._currentPlayerAction == PlayerAction.Casting) { return; }
        if (_pMove._movementLockType != MovementLockType.None) { return; }

        // All three handlers are called, but each returns unless the combat type matches. Unarmed
        // counts as melee, so at most one handler acts per frame.
        Handle_MeleeCombat();
        Handle_RangedCombat();
        Handle_MagicCombat();
    }

    /// <summary>
    /// Handles melee and unarmed combat, landing from jump attacks and attack input.
    /// </summary>
    private void Handle_MeleeCombat()
    {
        // Unarmed is tested first, so _equippedWeapon is never dereferenced when it is null.
        bool meleeCombat = _isUnarmed || _equippedWeapon.weaponType._combatType == WeaponCombatType.Melee;
        if (!meleeCombat) { return; }
        _allowComboResetBuffer = true;
        // Landing after a jump attack applies a 0.4 second soft lock, plays the landing clip and
        // opens a fresh attack window on the server.
        if (_pMove.RayGroundCheck() && _isAirAttacked)
        {
            _pMove.Apply_MovementLockCondition(MovementLockType.Soft_lock, 0.4f);
            _pVisual.Cmd_CrossFadeAnim(_scriptableWeaponType._weaponTypeJumpLandClipHandle ?? "", 0f, (int)VisualLayerIndex.Visual);
            Cmd_InitAttackAction();
        }
        // GetKey rather than GetKeyDown, so holding attack keeps attacking each time the cooldown
        // allows.
        if (Input.GetKey(InputControlManager.current.attack)) { Init_MeleeAttack(); }
    }

    /// <summary>
    /// Handles attack input for ranged weapons.
    /// </summary>
    private void Handle_RangedCombat()
    {
        if (!_equippedWeapon) { return; }
        if (_equippedWeapon.weaponType._combatType != WeaponCombatType.Ranged) { return; }
        _allowComboResetBuffer = true;
        if (Input.GetKey(InputControlManager.current.attack)) { Init_RangedAttack(); }
    }

    /// <summary>
    /// Handles attack input for magic weapons.
    /// </summary>
    private void Handle_MagicCombat()
    {
        if (!_equippedWeapon) { return; }
        if (_equippedWeapon.weaponType._combatType != WeaponCombatType.Magic) { return; }
        // Turning off combo decay keeps the charge level from falling back to Swing_One while the
        // key is held.
        _allowComboResetBuffer = false;
        Handle_MagicAttack();
    }

    /// <summary>
    /// Client command for magic weapons, controlls the attack sequences.
    /// </summary>
    [ClientCallback]
    private void Handle_MagicAttack()
    {
        // Opening UI mid-charge fires the charge instead of dropping it.
        if (_isChargingWeapon && _player._inUI)
        {
            Release_MagicWeaponCharge();
        }
        if (_player._inChat || _player._inUI) { return; }
        // Enforces the cooldown set by the last release.
        if (Time.time < _lastClickedTime) { return; }

        if (Input.GetKey(InputControlManager.current.attack))
        {
            // Each full _chargeInterval of holding raises the charge level one step, up to
            // Swing_Three, and asks the server to show it. With an interval of 0.5, holding for
            // one second takes two steps.
            if (_currentSwingState != SwingState.Swing_Three)
            {
                _currentMagicChargeBuffer += Time.deltaTime;
                if (_currentMagicChargeBuffer >= _equippedWeapon._chargeInterval)
                {
                    _currentMagicChargeBuffer = 0f;
                    _currentSwingState += 1;
                    Cmd_WeaponChargeDisplay(_currentSwingState);
                }
            }
            else { _currentMagicChargeBuffer = 0f; }

            // The first held frame starts the charge clip and restarts the level at Swing_One.
            if (!_isChargingWeapon)
            {
                _pVisual.Cmd_CrossFadeAnim(_scriptableWeaponType._weaponTypeChargeHandle ?? "", _scriptableWeaponType._smoothBetweenClips, (int)VisualLayerIndex.Visual);
                _currentSwingState = SwingState.Swing_One;
                _isChargingWeapon = true;
            }
        }
        else if (_isChargingWeapon)
        {
            // Releasing the key fires the charged attack.
            Release_MagicWeaponCharge();
        }
    }
    [Command] private void Cmd_WeaponChargeDisplay(SwingState _value)
    {
        // The server shows the effect on its own copy and then relays it to clients; a missing
        // anim manager skips both quietly.
        PlayerModelAnimManager pModelAnimManager = GetComponentInChildren<PlayerModelAnimManager>();
        if (!pModelAnimManager) { return; }
        pModelAnimManager.Init_ChargeEffect(_value);
        Rpc_WeaponChargeDisplay(_value);
    }
    [ClientRpc] private void Rpc_WeaponChargeDisplay(SwingState _value)
    {
        PlayerModelAnimManager pModelAnimManager = GetComponentInChildren<PlayerModelAnimManager>();
        if (!pModelAnimManager) { return; }
        pModelAnimManager.Init_ChargeEffect(_value);
    }

    [ClientCallback]
    private void Release_MagicWeaponCharge()
    {
        // Starts the cooldown, plays the attack clip for the reached charge level, opens the
        // server attack window, clears the charge effect and ends charging.
        _lastClickedTime = Time.time + _attackSwingCooldown;
        _pVisual.Cmd_CrossFadeAnim(_scriptableWeaponType._weaponTypeAttackClipHandle + (int)(_currentSwingState + 1), _scriptableWeaponType._smoothBetweenClips, (int)VisualLayerIndex.Visual);
        Cmd_InitAttackAction();
        Cmd_WeaponChargeDisplay(SwingState.Swing_One);
        _currentMagicChargeBuffer = 0f;
        _isChargingWeapon = false;
    }

    /// <summary>
    /// Client command for ranged weapons, controlls the attack sequences.
    /// </summary>
    [ClientCallback]
    private void Init_RangedAttack()
    {
        if (_player._inChat || _player._inUI) { return; }
        if (Time.time < _lastClickedTime) { return; }
        // Ranged attacks do not advance the swing state, so the clip suffix comes from the current
        // state as it stands.
        _lastClickedTime = Time.time + _attackSwingCooldown;
        _pVisual.Cmd_CrossFadeAnim(_scriptableWeaponType._weaponTypeAttackClipHandle + (int)(_currentSwingState + 1), _scriptableWeaponType._smoothBetweenClips, (int)VisualLayerIndex.Visual);
        Cmd_InitAttackAction();
    }

    /// <summary>
    /// Instantiates a projectile upon request.
    /// </summary>
    public void Init_ShootProjectile(int _swingState)
    {
        // The index selects from both arrays. A spawned particle projectile is preferred;
        // otherwise a pooled projectile is placed at the muzzle transform.
        if (_rangeProjectileParticles[_swingState] != null) { _rangeProjectileParticles[_swingState].Play(); }
        else if (!_equippedWeapon._weaponProjectiles[_swingState])
        {
            Debug.LogWarning("No weapon projectile object found on the scriptable weapon. Check it to make sure it does.");
        }
        else
        {
            GameObject obj = PoolManager._current.RequestObject(_equippedWeapon._weaponProjectiles[_swingState].name, 0f);
            obj.transform.SetPositionAndRotation(_rangeWeaponBulletPos.position, _rangeWeaponBulletPos.rotation);
            // Parented to the player while its damage collider is linked to this player, then
            // unparented so it moves on its own in world space.
            obj.transform.SetParent(gameObject.transform);
            DamageCollider objDmgCol = obj.GetComponentInChildren<DamageCollider>();
            objDmgCol._parentObject = this.gameObject;
            objDmgCol.Get_ParentObjectInfo(gameObject);
            obj.transform.SetParent(null);
            // Only the server assigns the element and force. Indices 1 and 2 also start a jump on
            // the player, with larger values at index 2.
            if (isServer)
            {
                if (_equippedWeapon._combatElement)
                {
                    objDmgCol._combatElement = _equippedWeapon._combatElement;
                }
                objDmgCol._damageForce = _equippedWeapon._weaponForces[_swingState];
                if (_swingState == 1)
                {
                    _pMove.Target_InitJump(20f, -35f, 43.5f);
                    _pMove.Target_LockLookRotationMidair();
                }
                if (_swingState == 2)
                {
                    _pMove.Target_InitJump(28f, -45f, 43.5f);
                    _pMove.Target_LockLookRotationMidair();
                }
            }
        }
    }

    /// <summary>
    /// Client command for melee weapons, hit boxes, and attack sequences.
    /// </summary>
    [ClientCallback]
    private void Init_MeleeAttack()
    {
        // Blocked in chat or UI, during the cooldown and during an air attack.
        if (_player._inChat || _player._inUI) { return; }
        if (Time.time < _lastClickedTime) { return; }
        if (_isAirAttacked) { return; }

        // && binds tighter than ||, so this reads as: not hurt, and either airborne for over 1.5
        // seconds or currently jumping.
        bool jumpAttacked = _pMove._airTime > 1.5f && !_player._isHurt || _pMove._currentMovementAction == MovementAction.Jumping && !_player._isHurt;
        if (jumpAttacked) { _JumpAttack(); }
        else { _Attack(); }
        // Both attack kinds open the server attack window. The cooldown and the combo reset buffer
        // then restart, so with the defaults the next swing is allowed after 0.8 seconds and
        // continues the combo until about 1.08 seconds.
        Cmd_InitAttackAction();
        _lastClickedTime = Time.time + _attackSwingCooldown;
        _currentComboResetBuffer = _maxComboResetBuffer;
    }



    #region Melee And Unarmed Methods

    /// <summary>
    /// Assigns values within the PlayerCombat Script for combat execution when a weapon is assigned and equipped.
    /// </summary>
    private void UsingWeapon()
    {
        // Another weapon than the last one first drops the last one's particle projectiles.
        ScriptableWeapon _activeWeapon = (ScriptableWeapon)(_isUsingAltWeapon ? _foundAltWeaponEquip : _foundWeaponEquip)._scriptableEquip;
        if (_equippedWeapon && _equippedWeapon != _activeWeapon) { UnEquipping(); }
        _equippedWeapon = _activeWeapon;
        // Runs every frame while armed, copying timing, hitbox scale and weapon type from the
        // weapon type asset.
        _attackSwingCooldown = _equippedWeapon.weaponType._attackSwingCooldown;
        _maxComboResetBuffer = _equippedWeapon.weaponType._maxComboResetBuffer;
        _scriptableWeaponType = _equippedWeapon.weaponType;
        _meleeHitBox.transform.localScale = _scriptableWeaponType._hitboxScale;
        // Magic weapons count here too, so they also receive particle projectiles.
        bool ranged = _equippedWeapon.weaponType._combatType == WeaponCombatType.Ranged || _equippedWeapon.weaponType._combatType == WeaponCombatType.Magic;
        if (ranged)
        {
            // Particle projectiles are created only for empty slots, so each one is instantiated
            // once per weapon. _weaponProjectiles must be at least as long as
            // _rangeProjectileParticles.
            for (int i = 0; i < _rangeProjectileParticles.Length; i++)
            {
                if (_rangeProjectileParticles[i] == null)
                {
                    // Only prefabs with a ParticleSystem are spawned here; the others are left for
                    // pooled spawning in Init_ShootProjectile. A spawned prefab needs a
                    // DamageCollider on the same object.
                    if (_equippedWeapon._weaponProjectiles[i].GetComponent<ParticleSystem>())
                    {
                        GameObject obj = Instantiate(_equippedWeapon._weaponProjectiles[i]);
                        obj.transform.SetParent(_rangeWeaponBulletPos);
                        obj.transform.localPosition = Vector3.zero;
                        obj.transform.localRotation = Quaternion.identity;
                        _rangeProjectileParticles[i] = obj.GetComponent<ParticleSystem>();
                        obj.GetComponent<DamageCollider>()._parentObject = this.gameObject;
                    }
                }
            }
        }

        // Casts by underlying value, so WeaponCombatType and DamageType must keep matching numeric
        // orders.
        _meleeDamageCollider._dmgType = (DamageType)_equippedWeapon.weaponType._combatType;
        _meleeJumpDamageCollider._dmgType = (DamageType)_equippedWeapon.weaponType._combatType;
        _meleeDamageCollider._dmgWeight = _equippedWeapon.weaponType._damageWeight;
        _meleeJumpDamageCollider._dmgWeight = _equippedWeapon.weaponType._damageWeight;

        // Falls back to the game's default element when the weapon has none.
        if (_equippedWeapon._combatElement)
        {
            _meleeDamageCollider._combatElement = _equippedWeapon._combatElement;
        }
        else _meleeDamageCollider._combatElement = GameManager._current._statLogics._defaultCombatElement; // Use default combat element otherwise

        if (_equippedWeapon._combatElement)
        {
            _meleeJumpDamageCollider._combatElement = _equippedWeapon._combatElement;
        }
        else _meleeJumpDamageCollider._combatElement = GameManager._current._statLogics._defaultCombatElement; // Use default combat element otherwise

        // The jump hit box may deal repeated damage at the weapon type's rate.
        _meleeJumpDamageCollider._isPersistantDamage = _equippedWeapon.weaponType._jumpAtkPersistantDamage;
        _meleeJumpDamageCollider._outputBuffer = _equippedWeapon.weaponType._persistantDamageRate;
        _isUnarmed = false;
    }


    /// <summary>
    /// Unassigns values within the PlayerCombat Script when unequipping weapon tools.
    /// </summary>
    private void UnEquipping()
    {
        // Runs every frame while unarmed, destroying any spawned particles so the next weapon can
        // fill the slots again.
        for (int i = 0; i < _rangeProjectileParticles.Length; i++)
        {
            if (_rangeProjectileParticles[i] != null)
            {
                Destroy(_rangeProjectileParticles[i].gameObject);
                _rangeProjectileParticles[i] = null;
            }
        }

        // _scriptableWeaponType is not cleared, so unarmed timing and hitbox scale keep the last
        // weapon type's values.
        _attackSwingCooldown = _scriptableWeaponType._attackSwingCooldown;
        _maxComboResetBuffer = _scriptableWeaponType._maxComboResetBuffer;
        _meleeHitBox.transform.localScale = _scriptableWeaponType._hitboxScale;
        _meleeDamageCollider._combatElement = GameManager._current._statLogics._defaultCombatElement;
        _meleeJumpDamageCollider._combatElement = GameManager._current._statLogics._defaultCombatElement;
        _equippedWeapon = null;
        _isUnarmed = true;
    }



    /// <summary>
    /// Performs the key press and calls the corelated melle attack method.
    /// </summary>
    private void _Attack()
    {
        // Plays the clip for the current swing and then advances the state; stepping past
        // Swing_Three wraps back to Swing_One, so the combo cycles through three clips.
        _pVisual.Cmd_CrossFadeAnim(_scriptableWeaponType._weaponTypeAttackClipHandle + (int)(_currentSwingState + 1), _scriptableWeaponType._smoothBetweenClips, (int)VisualLayerIndex.Visual);
        _currentSwingState += 1;
        if (_currentSwingState > SwingState.Swing_Three)
        {
            _currentSwingState = SwingState.Swing_One;
        }
    }
    [Command]
    private void Cmd_InitAttackAction()
    {
        // The server marks the player Attacking and opens a window of the weapon type's
        // _attackActionBuffer, or 0.5 seconds when unarmed. Server_AttackConditionBuffer returns
        // the player to Idle when it ends.
        _player._currentPlayerAction = PlayerAction.Attacking;
        if (_equippedWeapon)
        {
            _currentAttackConditionBuffer = _equippedWeapon.weaponType._attackActionBuffer;
        }
        else _currentAttackConditionBuffer = 0.5f;
    }


    /// <summary>
    /// Performs the key press and calls the corelated melle attack method.
    /// </summary>
    private void _JumpAttack()
    {
        // Soft-locks movement and launches the player with the weapon type's jump values. The base
        // layer plays "Jump" and the Visual layer the jump attack clip, and the combo restarts at
        // Swing_One.
        _pMove._movementLockType = MovementLockType.Soft_lock;
        _pMove.Init_Jump(_scriptableWeaponType._JumpAttackJumpForce, _scriptableWeaponType._JumpAttackFowardForce, _scriptableWeaponType._JumpAttackJumpGravityMultiply);
        _pVisual.Cmd_CrossFadeAnim("Jump", 0f, 0);
        _pVisual.Cmd_CrossFadeAnim(_scriptableWeaponType._weaponTypeJumpAttackClipHandle ?? "", 0f, (int)VisualLayerIndex.Visual);
        _currentSwingState = SwingState.Swing_One;
    }
    #endregion
}
