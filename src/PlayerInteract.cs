using UnityEngine;
using Mirror;
using TMPro;

//Server authorative
public class PlayerInteract : NetworkBehaviour 
{
    private Player _player;
    private PlayerMove _pMove;
    private PlayerCombat _pCombat;
    private PlayerInventory _pInventory;
    private PlayerVisual _pVisual;
    private PlayerSound _pSound;

    private float _currentCommandBuffer = 0f;
    private bool _bufferCommandRequest = false;
    /// <summary>
    /// The server measures reach from its own copy of the player's position.
    /// </summary>
    private const float _serverInteractReach = 4f; //the client's 2.35 search radius plus the interactable's own size;

    [Header("Interact Reticle")]
    [SerializeField] private Transform _interactReticleObject = null;
    Transform _interactableObj = null;

    void Awake()
    {
        //Used to Fetch Player Component elements;
        _player = GetComponent<Player>();
        _pInventory = GetComponent<PlayerInventory>();
        _pMove = GetComponent<PlayerMove>();
        _pCombat = GetComponent<PlayerCombat>();
        _pVisual = GetComponent<PlayerVisual>();
        _pSound = GetComponent<PlayerSound>();
        _interactReticleObject.gameObject.SetActive(false);
    }

    void Update()
    {
        // Runs first so the reticle below reads this frame's _interactableObj; the buffer flag it
        // checks was set in the previous frame.
        Handle_InteractControl(); //Interact with items etc
        Handle_InteractReticleDisplay(); //Show prompts;
        Handle_CommandBufferParams(); //Allow server commands(interact with items) to sync before executing other commands;
    }

    void Handle_CommandBufferParams() //Allow server commands(interact with items) to sync before executing other commands;
    {
        // Only the local player's timer counts down here.
        if (isLocalPlayer == false) return; //Allow local player only;
        // While buffering, the timer is frozen rather than run down.
        if (_player._bufferingStatus == true) return; //Ignore if a full process is being executed;

        // At 60 fps a 0.25s buffer lasts about 15 frames, and the interact prompt and reticle stay
        // hidden until it runs out.
        if(_currentCommandBuffer > 0) _currentCommandBuffer -= Time.deltaTime;

        //Buffer conditons?
        _bufferCommandRequest = _currentCommandBuffer > 0 ? true : false;
    }

    void OnReticleReset() //To Be Used on Retic Reset;
    {
        // 9.5 is the start scale that Handle_InteractControl shrinks toward 2.5.
        _interactReticleObject.localScale = (Vector3.one * 9.5f); // default hide scale;
        // Parenting back to the player marks the reticle as hidden, which the parent check below
        // uses to play the blip once per appearance.
        _interactReticleObject.SetParent(gameObject.transform); // get back to player from FX method;
        _interactReticleObject.localPosition = Vector3.zero; //reset reticle coords;
        _interactReticleObject.gameObject.SetActive(false); //hide;
    }
    [ClientCallback]
    void Handle_InteractReticleDisplay() //Reticle appear effect
    {
        if (!NetworkClient.active) return;
        if (isLocalPlayer == false) return;

        if (_player._inChat == true || _player._inUI == true || _player._bufferingStatus == true || _bufferCommandRequest == true)
        {
            OnReticleReset();
            return;
        }

        if (!_interactableObj)
        {
            OnReticleReset();
            return;
        }

        // Items already picked up, or tagged currency drops, hide the reticle without reparenting
        // it, so the blip does not replay.
        if (_interactableObj.GetComponent<ItemObject>()) 
        { 
            ItemObject item = _interactableObj.GetComponent<ItemObject>(); 
            if (item._isPickedUp || (item._currencyDropAmount > 0 && item._taggedID != null)) 
            { 
                _interactReticleObject.localScale = Vector3.one * 9.5f; 
                _interactReticleObject.gameObject.SetActive(false); 
                return; 
            }
        }

        //Reset reticle if still attached to last interactable obj; Fix visual bug;
        if (_interactReticleObject.transform.parent != null)
        {
            // Plays only on the frame the reticle leaves the player, since it stays unparented
            // until the next reset.
            _pSound._aSrcInteractBlip.Play(); //Interactable Poke;
            _interactReticleObject.SetParent(null); 
            
        }

        _interactReticleObject.gameObject.SetActive(true);
        _interactReticleObject.position = _interactableObj.transform.position + new Vector3(0, 0.45f, 0); //hover above target Interatable obj;
    }

    [ClientCallback] 
    void Handle_InteractControl() //Inset Check to sense interactables/Open Portals;
    {
        if (!NetworkClient.active) return;
        if (isLocalPlayer == false) return; //Allow Local Player only;

        if (_player._inChat == true || _player._inUI == true || _player._bufferingStatus == true || _bufferCommandRequest == true) {
            InGameUI._current.ContextPrompt(false, string.Empty); return; }

        // At 60 fps t is about 0.43, so 9.5 drops to about 6.5 in one frame; Lerp clamps t at 1,
        // so below about 25 fps it snaps straight to 2.5.
        _interactReticleObject.localScale = Vector3.Lerp(_interactReticleObject.localScale, Vector3.one * 2.5f, 25.5f * Time.deltaTime); //reticle appearing fx

        // GetKey is true on every frame the key is held, so without the buffer each held frame
        // would send another command.
        bool interactKeyInput = Input.GetKey(InputControlManager.current.interact);

        //Inset Sphere Cast check; 
        PhysicsScene physicsScene = gameObject.scene.GetPhysicsScene(); 
        // The one-slot buffer means only the first interactable found is considered, and the loop
        // runs once.
        Collider[] hitColliders = new Collider[1];
        physicsScene.OverlapSphere(transform.position, 2.35f, hitColliders, LayerMask.GetMask("Interactable"), QueryTriggerInteraction.Ignore);

        for (int i = 0; i < hitColliders.Length; i++) //Look for something to interact with;
        {
            // An empty slot means nothing is in reach, so the prompt and target are cleared.
            if (hitColliders[i] != null)
            {
                ItemObject foundItemObj = null;
                Portal foundPortal = null;
                InteractTrigger foundInteractTrigger = null;

                if (hitColliders[i].gameObject.TryGetComponent<ItemObject>(out foundItemObj)) //Detected item nearby;
                {
                    if (!foundItemObj) break;
                    // Items tagged to another player are skipped; untagged items can be taken by
                    // anyone.
                    if (foundItemObj._taggedID && foundItemObj._taggedID != netIdentity) break;

                    _interactableObj = foundItemObj.transform; //reference point for interact button;
                    if (interactKeyInput == true) //Request to interact;
                    {
                        if (!foundItemObj._foundItem) return;
                        //Cap check
                        if (!foundItemObj._foundItem._isEquipmentItem) { if (_pInventory._usedInventorySlots >= _pInventory._maxInventoryStruct._maxInventorySlots) { ErrorPromptTextManager.current.Init_ErrorPrompt("Full Inventory"); return; } } //Is Reg Item
                        if (foundItemObj._foundItem._isEquipmentItem) { if (_pInventory._usedEquipmentSlots >= _pInventory._maxInventoryStruct._maxEquipmentSlots) { ErrorPromptTextManager.current.Init_ErrorPrompt("Full Equipment Inventory"); return; } } //Is eq Item

                        Cmd_InteractWithItemObject(foundItemObj.netIdentity);
                        // Set right after sending so held input cannot resend before the server
                        // answers.
                        _currentCommandBuffer = 0.25f;
                    }

                    break;
                }

                if (hitColliders[i].gameObject.TryGetComponent<Portal>(out foundPortal)) //Detected portal nearby;
                {
                    //Cannot interact while on mid jump;
                    if (_pMove._currentMovementAction == MovementAction.Jumping) return;
                    if (foundPortal._isPortalOpen == false) return;

                    InGameUI._current.ContextPrompt(true, "TELEPORT");

                    if (interactKeyInput == true) //Request to interact;
                    {
                        GetComponent<PlayerGroundConstraint>().Init_ResetConstraint(0.1f);
                        Cmd_InteractWithPortal(foundPortal);
                        _pSound._aSrcGeneral.PlayOneShot(_pSound._portalInteract, _pSound._portalInteract_volume); //Interact FX;
                        _pVisual.Cmd_CrossFadeAnim("Idle", 0.0f, 0); //player Anim;
                        // Portals with a sub scene block further commands for 2.35s instead of
                        // 0.65s.
                        if (foundPortal._scenePortal._subScene != string.Empty) 
                            _currentCommandBuffer = 2.35f; 
                        else 
                            _currentCommandBuffer = 0.65f;
                    }

                    break;
                }

                if (hitColliders[i].gameObject.TryGetComponent<InteractTrigger>(out foundInteractTrigger)) //Detected trigger nearby;
                {
                    // Triggers that do not need the key are never prompted for here.
                    if (!foundInteractTrigger._requireInteractionKey) return;
                    if (foundInteractTrigger._wasInteractedWith) return;

                    _interactableObj = foundInteractTrigger.transform; //reference point for interact button;

                    InGameUI._current.ContextPrompt(true, "INTERACT");

                    //Request interaction;
                    if (interactKeyInput == true)
                    {
                        Cmd_InteractWithTrigger(foundInteractTrigger.netIdentity);
                        _currentCommandBuffer = 0.85f;
                    }
                    break;
                }
            }
            else
            {
                InGameUI._current.ContextPrompt(false, string.Empty);
                _interactableObj = null;
            }
        }

        if (_bufferCommandRequest) InGameUI._current.ContextPrompt(false, string.Empty);
    }

    #region CMDS 
    [Command] 
    void Cmd_InteractWithTrigger(NetworkIdentity _triggerID)
    {
        //Make sure the trigger still exists;
        if (_triggerID == null) return;
        InteractTrigger trigger = _triggerID.GetComponent<InteractTrigger>();
        if (trigger == null) return;
        // Set before Init_InvokeTrigger so that call can see which player fired it.
        trigger._lastNetID = gameObject.GetComponent<NetworkIdentity>(); //return ID for  stopwatch;
        trigger.Init_InvokeTrigger();
        // The server-side buffer values match the ones the client sets.
        _currentCommandBuffer = 0.85f;
    }
    [Command] 
    void Cmd_InteractWithPortal(Portal _portal)
    {
        //The sender is the player moved, and only from the client's reach;
        if (Vector3.Distance(transform.position, _portal.transform.position) > _serverInteractReach) return;
        // The weapon is sheathed before the portal acts on the player.
        _pCombat._currentSheathCondition = WeaponSheathCondition.Sheathed;
        _portal.OnInteract(netIdentity); 
        _currentCommandBuffer = 2.35f;
    }

    [Command] 
    void Cmd_InteractWithItemObject(NetworkIdentity _itemObjNetID)
    {
        //Make sure itemObj still exists;
        if (_itemObjNetID == null) return;

        ItemObject itemObjData = _itemObjNetID.GetComponent<ItemObject>();

        // Together with the flag set below, this rejects a second pickup of the same object.
        if (itemObjData._isPickedUp) return;
        //Check If capped;
        if (!itemObjData._canPickUp) return; //Cannot pickup yet; Etc Triggered trap or object;
        //The client's checks again: tagged to the sender, within reach, room in the inventory;
        if (itemObjData._taggedID && itemObjData._taggedID != netIdentity) return;
        if (Vector3.Distance(transform.position, itemObjData.transform.position) > _serverInteractReach) return;
        if (!itemObjData._foundItem) return;
        if (!itemObjData._foundItem._isEquipmentItem && _pInventory._usedInventorySlots >= _pInventory._maxInventoryStruct._maxInventorySlots) return;
        if (itemObjData._foundItem._isEquipmentItem && _pInventory._usedEquipmentSlots >= _pInventory._maxInventoryStruct._maxEquipmentSlots) return;

        //Generate Curr Operation
        if (itemObjData._currencyDropAmount > 0)
        {
            //CHat Response;
            string pickupString = string.Format("Picked up {0}. (+{1})", GameManager._current._statLogics._currencyName, itemObjData._currencyDropAmount);
            GetComponent<ChatBehaviour>().Target_GameLogicMessage(pickupString);
            _pInventory.AddCurrency(itemObjData._currencyDropAmount);
        }

        // Sent before _isPickedUp is set; the client only reads the item's stats.
        Target_PickupItem(itemObjData);

        itemObjData.OnInteract(netIdentity); //Tell Item that someone interacted w it;
        itemObjData._isPickedUp = true;
        _currentCommandBuffer = 0.25f;
    }

    #endregion
    #region Client TargetRPCs 

    [TargetRpc] 
    void Target_PickupItem(ItemObject _itemObj)
    {
        if (_itemObj == null) return;

        // Currency drops were already credited by AddCurrency on the server.
        if (_itemObj._currencyDropAmount > 0) return;

        _pSound._aSrcItemPickup.Play();

        ItemStruct item = new ItemStruct
        {
            _itemName = _itemObj._itemName,
            _maxQuantity = _itemObj._itemMaxQuantity,
            _quantity = _itemObj._itemQuantity,

            _attack = _itemObj._attackStat,
            _defense = _itemObj._defenseStat,
            _magicAttack = _itemObj._magicAttackStat,
            _rangedAttack = _itemObj._rangedAttackStat,
        };

        // The item is added through a command back to the server, so adding an item takes a second
        // round trip.
        _pInventory.Cmd_GetItem(item, 0, false); //Add Newly Acquired Items To Slots 0;
    }
    #endregion
}
