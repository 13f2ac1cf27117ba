/*
 * Handles equipping in two phases. A client sends Cmd_EquipItem or Cmd_UnEquipItem, and on the
 * server the Init_ methods check the index and write a rebuilt ItemStruct into _syncInventory with
 * _isEquipped and the alt-weapon flag set. The Apply_ methods then move the held ItemData into or
 * out of the EquipData slot named by its tag, update armor and weapon display, recalculate stats
 * on the server and refresh the equip cells for the owning local player. The held and scriptable
 * item lists are taken from PlayerInventory and share their indexes with _syncInventory.
 */
using System.Collections.Generic;
using Mirror;
using UnityEngine;

[System.Serializable]
public class EquipData
{
    /// <summary>
    /// One equipment slot: _equipTag is the name Apply_EquipItem matches, and the two references
    /// hold what is worn there, or null when the slot is empty.
    /// </summary>
    public ScriptableEquipment _scriptableEquip = null;
    public ItemData _heldItem = null;
    public string _equipTag = string.Empty;
}

public class PlayerEquipment : NetworkBehaviour
{
    //Componenets
    private PlayerInventory _pInventory = null;
    private PlayerStats _pStats = null;
    private PlayerVisual _pVisual = null;
    private PlayerCombat _pCombat = null;
    private ChatBehaviour _cBehaviour = null;

    //Equipment variables
    [Header("Player Equipment")]
    public EquipData[] _equips;
    /// <summary>
    /// The slot chosen by the current Apply_EquipItem call, kept as a field so Remove_CurrentItem
    /// can find what that slot already holds.
    /// </summary>
    private EquipData _setEquipSlot = null;

    //List variables
    private List<ScriptableItem> _scriptableItems = null;
    private List<ItemData> _heldItems = null;

    //Awake
    private void Awake()
    {
        _pInventory = GetComponent<PlayerInventory>();
        _pStats = GetComponent<PlayerStats>();
        _pVisual = GetComponent<PlayerVisual>();
        _pCombat = GetComponent<PlayerCombat>();
        _cBehaviour = GetComponent<ChatBehaviour>();

        // Equip methods index these lists with the same index they use for _syncInventory, so the
        // three are treated as parallel.
        _heldItems = _pInventory._heldItems;
        _scriptableItems = _pInventory._scriptableItems;
    }

    //Functions
    [Command]
    public void Cmd_EquipItem(int _index)
    {
        Init_EquipItem(_index);
    }

    [Command]
    public void Cmd_UnEquipItem(int _index)
    {
        Init_UnEquipItem(_index);
    }

    [ServerCallback]
    public void Init_EquipItem(int _index)
    {
        if (!NetworkServer.active) { return; }
        if (!(_pInventory._syncInventory.Count > 0)) { return; }
        // Bounds are checked against all three lists because they are indexed together; for
        // example, index 5 with five sync entries returns here.
        if (_index < 0 || _index >= _pInventory._syncInventory.Count || _index >= _heldItems.Count || _index >= _scriptableItems.Count) { return; }

        if (_heldItems[_index] == null)
        {
            return;
        }

        // Only equipment can be equipped; any other item casts to null and is ignored without a
        // message.
        ScriptableEquipment _sCast = _scriptableItems[_index] as ScriptableEquipment;
        if (_sCast == null) { return; }

        if (_sCast._levelRequirement > _pStats._currentLevel)
        {
            _cBehaviour.Target_GameLogicMessage("Cannot equip, not high enough level. (REQ LVL: " + _sCast._levelRequirement + ")");
            return;
        }

        // This is an exact-type check, so only a plain ScriptableWeapon, not a subclass, is marked
        // alt, and only while combat is in alt-weapon mode.
        var _alt = (_pCombat._isUsingAltWeapon && _sCast.GetType() == typeof(ScriptableWeapon));
        // A whole new struct is assigned through the indexer, which makes the SyncList send the
        // change; quantity is forced to 1 and the stats are carried over from the held item.
        var _modifiedData = new ItemStruct()
        {
            _itemName = _heldItems[_index]._itemName,
            _quantity = 1,
            _maxQuantity = 1,
            _isEquipped = true,
            _isAltWeapon = _alt,
            _attack = _heldItems[_index]._attack,
            _defense = _heldItems[_index]._defense,
            _magicAttack = _heldItems[_index]._magicAttack,
            _rangedAttack = _heldItems[_index]._rangedAttack
        };

        _pInventory._syncInventory[_index] = _modifiedData;
    }

    [ServerCallback]
    public void Init_UnEquipItem(int _index)
    {
        if (!NetworkServer.active) { return; }
        if (!(_pInventory._syncInventory.Count > 0)) { return; }
        if (_index < 0 || _index >= _pInventory._syncInventory.Count || _index >= _heldItems.Count) { return; }

        if (_heldItems[_index] == null)
        {
            return;
        }

        // Built like the equip struct but with both flags cleared; no level check applies to
        // removal.
        var _modifiedData = new ItemStruct()
        {
            _itemName = _heldItems[_index]._itemName,
            _quantity = 1,
            _maxQuantity = 1,
            _isEquipped = false,
            _isAltWeapon = false,
            _attack = _heldItems[_index]._attack,
            _defense = _heldItems[_index]._defense,
            _magicAttack = _heldItems[_index]._magicAttack,
            _rangedAttack = _heldItems[_index]._rangedAttack
        };

        _pInventory._syncInventory[_index] = _modifiedData;
    }

    public void Apply_UnEquipItem(int _index)
    {
        // Clears the slot holding this exact ItemData instance, compared by reference, removes
        // armor display, resets the item's flags, then recalculates stats on the server. Only the
        // first matching slot is cleared.
        if (_heldItems[_index] == null) { return; }

        // The tab menu is refreshed only for the owner's local player; other copies update their
        // slots without touching the UI.
        var _hasAuthority = hasAuthority && isLocalPlayer;

        for (int i = 0; i < _equips.Length; i++)
        {
            if (_equips[i] == null) { continue; }

            if (_equips[i]._heldItem == _heldItems[_index])
            {
                if (isServer)
                {
                    _cBehaviour.Target_GameLogicMessage("Removed " + _equips[i]._heldItem._itemName + ".");
                }

                // Only armor has its display removed here; weapon and shield visuals are left as
                // they are.
                if (_equips[i]._scriptableEquip._isArmor)
                {
                    ScriptableArmor _sCast = (ScriptableArmor)_equips[i]._scriptableEquip;

                    if (_pVisual._playerRaceModel)
                    {
                        _pVisual._playerRaceModel.Remove_ArmorDisplay(_sCast);
                    }
                }

                _equips[i]._scriptableEquip = null;
                // The item's flags are cleared before the slot drops its reference, since
                // afterwards the slot no longer points at the item.
                _equips[i]._heldItem._isEquipped = false;
                _equips[i]._heldItem._isAltWeapon = false;
                _equips[i]._heldItem = null;
                break;
            }
        }

        if (isServer)
        {
            // Stats are recalculated even when no slot matched.
            _pStats.Apply_StatCalculations();
        }

        if (_hasAuthority)
        {
            TabMenu._current._equipCell.Refresh_EquipCells();
        }
    }

    public void Apply_EquipItem(int _index)
    {
        if (_heldItems[_index] == null) { return; }

        var _hasAuthority = hasAuthority && isLocalPlayer;
        // Reset so a slot from an earlier call is not reused; the loop then maps each tag to its
        // slot, and if a tag repeats the last slot wins.
        _setEquipSlot = null;
        EquipData _helm = null;
        EquipData _chest = null;
        EquipData _legs = null;
        EquipData _back = null;
        EquipData _ring = null;
        EquipData _weapon = null;
        EquipData _altWeapon = null;
        EquipData _shield = null;

        for (int i = 0; i < _equips.Length; i++)
        {
            if (_equips[i]._equipTag == "Helm") { _helm = _equips[i]; }
            if (_equips[i]._equipTag == "Chest") { _chest = _equips[i]; }
            if (_equips[i]._equipTag == "Leggings") { _legs = _equips[i]; }
            if (_equips[i]._equipTag == "Cape") { _back = _equips[i]; }
            if (_equips[i]._equipTag == "Ring") { _ring = _equips[i]; }
            if (_equips[i]._equipTag == "Weapon") { _weapon = _equips[i]; }
            if (_equips[i]._equipTag == "Alt Weapon") { _altWeapon = _equips[i]; }
            if (_equips[i]._equipTag == "Shield") { _shield = _equips[i]; }
        }

        // The alt flag set in Init_EquipItem picks the slot. The model is shown only when that
        // flag matches the current combat mode; for example, an alt weapon equipped while the main
        // weapon is in use is slotted but not displayed.
        if (_scriptableItems[_index].GetType() == typeof(ScriptableWeapon))
        {
            ScriptableWeapon _scriptWeapon = (ScriptableWeapon)_scriptableItems[_index];

            if (_heldItems[_index]._isAltWeapon)
            {
                _setEquipSlot = _altWeapon;
            }
            else
            {
                _setEquipSlot = _weapon;
            }

            // The owning client first asks the server to unequip whatever this slot currently
            // holds.
            if (_hasAuthority) { Remove_CurrentItem(); }

            if (_heldItems[_index]._isAltWeapon && GetComponent<PlayerCombat>()._isUsingAltWeapon)
            {
                if (GetComponentInChildren<PlayerRaceModel>())
                {
                    GetComponentInChildren<PlayerRaceModel>().Apply_WeaponDisplay(_scriptWeapon);
                }
            }
            else if (!_heldItems[_index]._isAltWeapon && !GetComponent<PlayerCombat>()._isUsingAltWeapon)
            {
                if (GetComponentInChildren<PlayerRaceModel>())
                {
                    GetComponentInChildren<PlayerRaceModel>().Apply_WeaponDisplay(_scriptWeapon);
                }
            }

            // Needs a slot tagged "Weapon" or "Alt Weapon" in _equips, matching the chosen flag.
            _setEquipSlot._scriptableEquip = _scriptWeapon;
        }

        if (_scriptableItems[_index].GetType() == typeof(ScriptableShield))
        {
            ScriptableShield _scriptShield = (ScriptableShield)_scriptableItems[_index];
            _setEquipSlot = _shield;

            if (_hasAuthority) { Remove_CurrentItem(); }

            _setEquipSlot._scriptableEquip = _scriptShield;
        }

        // Armor is chosen by the _isArmor flag and then by exact type among five slots, so it must
        // be one of those five types.
        if (_scriptableItems[_index]._isArmor)
        {
            ScriptableArmor _sCast = (ScriptableArmor)_scriptableItems[_index];

            if (_sCast.GetType() == typeof(ScriptableHelm)) { _setEquipSlot = _helm; }
            if (_sCast.GetType() == typeof(ScriptableChestpiece)) { _setEquipSlot = _chest; }
            if (_sCast.GetType() == typeof(ScriptableLeggings)) { _setEquipSlot = _legs; }
            if (_sCast.GetType() == typeof(ScriptableCape)) { _setEquipSlot = _back; }
            if (_sCast.GetType() == typeof(ScriptableRing)) { _setEquipSlot = _ring; }

            if (_hasAuthority) { Remove_CurrentItem(); }

            _setEquipSlot._scriptableEquip = _sCast;

            if (_pVisual._playerRaceModel)
            {
                _pVisual._playerRaceModel.Apply_ArmorDisplay(_sCast);
            }
        }

        // The slot keeps the inventory's ItemData reference itself, which Apply_UnEquipItem later
        // matches by reference.
        _setEquipSlot._heldItem = _heldItems[_index];

        if (isServer)
        {
            // The message and the stat recalculation run only on the server's copy.
            _cBehaviour.Target_GameLogicMessage("Equipped " + _setEquipSlot._heldItem._itemName + ".");
            _pStats.Apply_StatCalculations();
        }

        if (_hasAuthority)
        {
            TabMenu._current._equipCell.Refresh_EquipCells();
        }
    }

    //Utilities
    private void Remove_CurrentItem()
    {
        // Finds every index holding the slot's current item and sends an unequip command for each;
        // an empty slot or empty lists mean there is nothing to remove.
        if (!(_pInventory._syncInventory.Count > 0)) { return; }
        if (_setEquipSlot == null) { return; }
        if (!(_heldItems.Count > 0)) { return; }

        for (int i = 0; i < _heldItems.Count; i++)
        {
            if (_setEquipSlot._heldItem == null) { continue; }

            if (_setEquipSlot._heldItem == _heldItems[i])
            {
                Cmd_UnEquipItem(i);
            }
        }
    }
}
