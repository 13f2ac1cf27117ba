using System.Collections.Generic;
using UnityEngine;
using Mirror;

/// <summary>
/// The player's items and currency. _syncInventory is the server's record; its callback keeps
/// _heldItems and _scriptableItems index-aligned with it on every instance and carries equip flag
/// changes to PlayerEquipment. PlayerEquipment shares the two lists, so they are never replaced.
/// </summary>
public class PlayerInventory : NetworkBehaviour
{
    private PlayerEquipment _pEquipment;

    [Header("Inventory")]
    public readonly SyncList<ItemStruct> _syncInventory = new SyncList<ItemStruct>();
    public List<ItemData> _heldItems = new List<ItemData>();
    public List<ScriptableItem> _scriptableItems = new List<ScriptableItem>();

    [Header("Slots")]
    public MaxInventorySlotStruct _maxInventoryStruct = new MaxInventorySlotStruct
    {
        _maxInventorySlots = 24,
        _maxEquipmentSlots = 24
    };
    public int _usedInventorySlots = 0;
    public int _usedEquipmentSlots = 0;

    [Header("Currency")]
    [SyncVar] public int _currentCurrency = 0;

    void Awake()
    {
        _pEquipment = GetComponent<PlayerEquipment>();
    }

    /// <summary>
    /// Hooked in Start, then replayed for entries already in the list (e.g. a profile loaded
    /// before this object started), as StatusEntity does for conditions.
    /// </summary>
    void Start()
    {
        _syncInventory.Callback += OnInventoryUpdated;
        for (int i = 0; i < _syncInventory.Count; i++)
        {
            OnInventoryUpdated(SyncList<ItemStruct>.Operation.OP_ADD, i, new ItemStruct(), _syncInventory[i]);
        }
    }

    #region -- Sync Callback
    void OnInventoryUpdated(SyncList<ItemStruct>.Operation _op, int _index, ItemStruct _oldItem, ItemStruct _newItem)
    {
        switch (_op)
        {
            case SyncList<ItemStruct>.Operation.OP_ADD:
                ItemData _addedData = new ItemData();
                Set_ItemData(_addedData, _newItem);
                _heldItems.Add(_addedData);
                _scriptableItems.Add(GameManager._current.LocateItem(_newItem._itemName));
                if (_newItem._isEquipped) { _pEquipment.Apply_EquipItem(_index); }
                break;

            case SyncList<ItemStruct>.Operation.OP_SET:
                // The held item is updated in place: equip slots hold it by reference.
                Set_ItemData(_heldItems[_index], _newItem);
                if (!_oldItem._isEquipped && _newItem._isEquipped) { _pEquipment.Apply_EquipItem(_index); }
                if (_oldItem._isEquipped && !_newItem._isEquipped) { _pEquipment.Apply_UnEquipItem(_index); }
                break;

            case SyncList<ItemStruct>.Operation.OP_REMOVEAT:
                if (_heldItems[_index]._isEquipped) { _pEquipment.Apply_UnEquipItem(_index); }
                _heldItems.RemoveAt(_index);
                _scriptableItems.RemoveAt(_index);
                break;
        }

        Count_UsedSlots();
    }

    static void Set_ItemData(ItemData _data, ItemStruct _item)
    {
        _data._itemName = _item._itemName;
        _data._quantity = _item._quantity;
        _data._maxQuantity = _item._maxQuantity;
        _data._isEquipped = _item._isEquipped;
        _data._isAltWeapon = _item._isAltWeapon;
        _data._attack = _item._attack;
        _data._defense = _item._defense;
        _data._magicAttack = _item._magicAttack;
        _data._rangedAttack = _item._rangedAttack;
    }

    /// <summary>
    /// Equipment (equipped or not) fills equipment slots, everything else inventory slots.
    /// </summary>
    void Count_UsedSlots()
    {
        _usedInventorySlots = 0;
        _usedEquipmentSlots = 0;
        for (int i = 0; i < _scriptableItems.Count; i++)
        {
            if (_scriptableItems[i]._isEquipmentItem) { _usedEquipmentSlots++; }
            else { _usedInventorySlots++; }
        }
    }
    #endregion

    #region -- Items
    /// <summary>
    /// Adds a picked-up item. It first fills held stacks of the same item up to the asset's stack
    /// size (1 for equipment, so each piece keeps its own stats); the rest goes into new entries at
    /// the end of the list. The pickup passes 0 and false for the last two arguments; neither
    /// changes what is added.
    /// </summary>
    [Command]
    public void Cmd_GetItem(ItemStruct _itemStruct, int _slotType, bool _keepFlags)
    {
        ScriptableItem _scriptItem = GameManager._current.LocateItem(_itemStruct._itemName);

        int _maxStack = _scriptItem._isEquipmentItem ? 1 : _scriptItem._maxStackAmount;
        int _quantity = _itemStruct._quantity;

        for (int i = 0; i < _syncInventory.Count && _quantity > 0; i++)
        {
            ItemStruct _held = _syncInventory[i];
            if (_held._itemName != _itemStruct._itemName || _held._quantity >= _maxStack) { continue; }

            int _add = Mathf.Min(_maxStack - _held._quantity, _quantity);
            _held._quantity += _add;
            _quantity -= _add;
            _syncInventory[i] = _held;
        }

        while (_quantity > 0)
        {
            ItemStruct _newItem = _itemStruct;
            _newItem._quantity = Mathf.Min(_quantity, _maxStack);
            _newItem._maxQuantity = _maxStack;
            _quantity -= _newItem._quantity;
            _syncInventory.Add(_newItem);
        }
    }

    /// <summary>
    /// Takes quantity off a held entry (the whole entry when none is left) and puts it into the
    /// world as an item object in front of the player. Called by the item cell's drop prompt.
    /// </summary>
    [Command]
    public void Cmd_DropItem(int _heldItemIndex, int _quantity)
    {
        if (_heldItemIndex < 0 || _heldItemIndex >= _syncInventory.Count || _quantity <= 0) { return; }

        ItemStruct _held = _syncInventory[_heldItemIndex];
        _quantity = Mathf.Min(_quantity, _held._quantity);

        ItemStruct _dropped = _held;
        _dropped._quantity = _quantity;

        if (_held._quantity - _quantity <= 0)
        {
            _syncInventory.RemoveAt(_heldItemIndex);
        }
        else
        {
            _held._quantity -= _quantity;
            _syncInventory[_heldItemIndex] = _held;
        }

        Vector3 _dropPosition = transform.position + transform.forward * 1.5f + Vector3.up;
        GameManager._current.SpawnItemObject(_dropped, null, _dropPosition, 0, gameObject.scene);
    }
    #endregion

    #region -- Currency
    /// <summary>
    /// Adds (or with a negative value takes) currency, kept within 0 and StatLogics._maxCurrency.
    /// </summary>
    [ServerCallback]
    public void AddCurrency(int _value)
    {
        if (!NetworkServer.active) { return; }
        _currentCurrency = Mathf.Clamp(_currentCurrency + _value, 0, GameManager._current._statLogics._maxCurrency);
    }
    #endregion
}
