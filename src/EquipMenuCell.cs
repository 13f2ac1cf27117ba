using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Equipment tab: stat totals, slot icons for equipped gear, a type filter over the item list, and
/// the equip/unequip prompt.
/// </summary>
public class EquipMenuCell : TabMenuCell
{
    // grabbing this scripts stuff from our main player first
    PlayerInventory _pInventory;
    PlayerEquipment _pEquipment;
    PlayerStats _pStats;

    [Header("Equip Cell")]
    [SerializeField] EquipMenuCell_EquipSlot[] _equipSlots = null; // pulled equip datas to place into each corresponding item slot
    [SerializeField] Text _equipCell_attackCounter = null;
    [SerializeField] Text _equipCell_magicAttackCounter = null;
    [SerializeField] Text _equipCell_rangedAttackCounter = null;
    [SerializeField] Text _equipCell_defenseCounter = null;

    [Header("Weapon Slot Display")]
    [SerializeField] MenuElement _weaponSlotDisplay = null;
    [SerializeField] MenuElement _altWeaponSlotDisplay = null;

    // this class refreshes whenever this menu element is enabled
    public override void Handle_CellUpdate()
    {
        // handle equip cell data
        Handle_EquipCellData();
    }


    #region Equip Cell Methods

    /// <summary>
    /// Components are fetched again on every refresh so that the cached fields below point at the
    /// current main player.
    /// </summary>
    void Handle_EquipCellData()
    {
        _pInventory = _mainPlayer.GetComponent<PlayerInventory>();
        _pEquipment = _mainPlayer.GetComponent<PlayerEquipment>();
        _pStats = _mainPlayer.GetComponent<PlayerStats>();

        StatStruct _stats = _pStats._statStruct;

        // a visual representation of our attack components from Player Stats
        _equipCell_attackCounter.text = string.Format("{0}", _stats._attack);
        _equipCell_magicAttackCounter.text = string.Format("{0}", _stats._magicAttack);
        _equipCell_rangedAttackCounter.text = string.Format("{0}", _stats._rangedAttack);
        _equipCell_defenseCounter.text = string.Format("{0}", _stats._defense);

        Handle_ContentListFiltering();

        Handle_WeaponSlotDisplay();
    }

    void Handle_WeaponSlotDisplay()
    {
        if (!_mainPlayer) return;

        PlayerCombat _pCombat = _mainPlayer.GetComponent<PlayerCombat>();
        _weaponSlotDisplay.isEnabled = !_pCombat._isUsingAltWeapon;
        _altWeaponSlotDisplay.isEnabled = _pCombat._isUsingAltWeapon;
    }

    #endregion


    #region Equip Filters

    /// <summary>
    /// Values double as indexes into _equipFilterButtons and into Set_EquipListFilter, so the
    /// button order must follow this order.
    /// </summary>
    private enum EquipListFilter : byte
    {
        All = 0,
        Weapon = 1,
        Shield = 2,
        Helm = 3,
        Chest = 4,
        Legs = 5,
        Cape = 6,
        Ring = 7
    }

    [Header("Equip Menu Filters")]
    [SerializeField] EquipListFilter _currentEquipListFilter = EquipListFilter.All;
    [SerializeField] UnityEngine.UI.Button[] _equipFilterButtons;

    // called from button component
    public void Set_EquipListFilter(int _index)
    {
        _currentEquipListFilter = (EquipListFilter)_index;
    }

    // called upon displaying the inventory tab
    void Handle_ContentListFiltering()
    {
        // The active filter's button is made non-interactable to show which filter is selected.
        for (int i = 0; i < _equipFilterButtons.Length; i++)
        {
            // if our index in the for loop is our active filter
            if (i == (byte)_currentEquipListFilter)
            {
                // disable the button's interactability
                _equipFilterButtons[i].interactable = false;
            }
            // if not, revert it back to how it was previously
            else _equipFilterButtons[i].interactable = true;
        }

        // need to update the cells in accordance to what filter it is set to
        for (int i = 0; i < _listDataEntries.Count; i++)
        {
            Handle_ListDataEntryFiltering(_listDataEntries[i]);
        }
    }

    /// <summary>
    /// Every list entry is assumed to be an ItemListDataEntry; the cast throws for anything else.
    /// </summary>
    void Handle_ListDataEntryFiltering(ListDataEntry _listData)
    {
        ItemListDataEntry _itemEntry = (ItemListDataEntry)_listData;

        switch (_currentEquipListFilter)
        {
            case EquipListFilter.All:
                _listData.gameObject.SetActive(true); // turn on cells for all items of any sort
                break;
            // Entries that match none of the checks keep whatever active state they had before.
            case EquipListFilter.Weapon:
                // case to remove armor items from this filter
                if (_itemEntry._scriptableItem._isArmor) _listData.gameObject.SetActive(false);
                if (_itemEntry._scriptableItem.GetType() == typeof(ScriptableShield)) _listData.gameObject.SetActive(false);

                // turn on cells for weapons only
                if (_itemEntry._scriptableItem.GetType() == typeof(ScriptableWeapon))
                {
                    _listData.gameObject.SetActive(true);
                }
                break;
            case EquipListFilter.Shield:
                // case to remove armor items from this filter
                if (_itemEntry._scriptableItem._isArmor) _listData.gameObject.SetActive(false);
                if (_itemEntry._scriptableItem.GetType() == typeof(ScriptableWeapon)) _listData.gameObject.SetActive(false);

                // turn on cells for shields only
                if (_itemEntry._scriptableItem.GetType() == typeof(ScriptableShield))
                {
                    _listData.gameObject.SetActive(true);
                }
                break;
            case EquipListFilter.Helm:
                // case to remove weapon & shield items from this filter
                if (_itemEntry._scriptableItem.GetType() == typeof(ScriptableWeapon)) _listData.gameObject.SetActive(false);
                if (_itemEntry._scriptableItem.GetType() == typeof(ScriptableShield)) _listData.gameObject.SetActive(false);

                // turn on cells for only helm items
                if (_itemEntry._scriptableItem._isArmor)
                {
                    // Armor items are cast to ScriptableArmor, so _isArmor must only be set on
                    // that type.
                    ScriptableArmor _scriptA_helm = (ScriptableArmor)_itemEntry._scriptableItem;
                    if (_scriptA_helm.GetType() == typeof(ScriptableHelm)) _listData.gameObject.SetActive(true); // turn on cells for helmets
                    else _listData.gameObject.SetActive(false); // allows other items to have their cell turned off
                }
                break;
            case EquipListFilter.Chest:
                // case to remove weapon & shield items from this filter
                if (_itemEntry._scriptableItem.GetType() == typeof(ScriptableWeapon)) _listData.gameObject.SetActive(false);
                if (_itemEntry._scriptableItem.GetType() == typeof(ScriptableShield)) _listData.gameObject.SetActive(false);

                // turn on cells for only chestpiece items
                if (_itemEntry._scriptableItem._isArmor)
                {
                    ScriptableArmor _scriptA_chest = (ScriptableArmor)_itemEntry._scriptableItem;
                    if (_scriptA_chest.GetType() == typeof(ScriptableChestpiece)) _listData.gameObject.SetActive(true); // turn on cells for chestpieces
                    else _listData.gameObject.SetActive(false); // allows other items to have their cell turned off
                }
                break;
            case EquipListFilter.Legs:
                // case to remove weapon & shield items from this filter
                if (_itemEntry._scriptableItem.GetType() == typeof(ScriptableWeapon)) _listData.gameObject.SetActive(false);
                if (_itemEntry._scriptableItem.GetType() == typeof(ScriptableShield)) _listData.gameObject.SetActive(false);

                // turn on cells for only leg items
                if (_itemEntry._scriptableItem._isArmor)
                {
                    ScriptableArmor _scriptA_leg = (ScriptableArmor)_itemEntry._scriptableItem;
                    if (_scriptA_leg.GetType() == typeof(ScriptableLeggings)) _listData.gameObject.SetActive(true); // turn on cells for leggings
                    else _listData.gameObject.SetActive(false); // allows other items to have their cell turned off
                }
                break;
            case EquipListFilter.Cape:
                // case to remove weapon & shield items from this filter
                if (_itemEntry._scriptableItem.GetType() == typeof(ScriptableWeapon)) _listData.gameObject.SetActive(false);
                if (_itemEntry._scriptableItem.GetType() == typeof(ScriptableShield)) _listData.gameObject.SetActive(false);

                // turn on cells for only cape items
                if (_itemEntry._scriptableItem._isArmor)
                {
                    ScriptableArmor _scriptA_cape = (ScriptableArmor)_itemEntry._scriptableItem;
                    if (_scriptA_cape.GetType() == typeof(ScriptableCape)) _listData.gameObject.SetActive(true); // turn on cells for capes
                    else _listData.gameObject.SetActive(false); // allows other items to have their cell turned off
                }
                break;
            case EquipListFilter.Ring:
                // case to remove weapon & shield items from this filter
                if (_itemEntry._scriptableItem.GetType() == typeof(ScriptableWeapon)) _listData.gameObject.SetActive(false);
                if (_itemEntry._scriptableItem.GetType() == typeof(ScriptableShield)) _listData.gameObject.SetActive(false);

                // turn on cells for only ring items
                if (_itemEntry._scriptableItem._isArmor)
                {
                    ScriptableArmor _scriptA_ring = (ScriptableArmor)_itemEntry._scriptableItem;
                    if (_scriptA_ring.GetType() == typeof(ScriptableRing)) _listData.gameObject.SetActive(true); // turn on cells for rings
                    else _listData.gameObject.SetActive(false); // allows other items to have their cell turned off
                }
                break;
        }
    }

    #endregion


    #region Equipment Methods

    /// <summary>
    /// All slots are first cleared to empty and unclickable, so slots with nothing equipped stay
    /// blank after the icons are filled in.
    /// </summary>
    public void Refresh_EquipCells()
    {
        if (!_mainPlayer) return;

        _pInventory = _mainPlayer.GetComponent<PlayerInventory>();
        for (int i = 0; i < _equipSlots.Length; i++)
        {
            if (_equipSlots[i] != null)
            {
                _equipSlots[i]._equipSlot_Icon.enabled = false;
                _equipSlots[i]._equipSlot_Button.interactable = false;
            }
        }
        // This uses the _pEquipment cached by the last cell update, so Handle_CellUpdate must have
        // run at least once before this.
        FoundEquipSlotGetsSpriteIcon();
    }

    /// <summary>
    /// For each equipped inventory item, finds its equipment entry by reference and puts its icon
    /// into the slot whose tag matches.
    /// </summary>
    void FoundEquipSlotGetsSpriteIcon()
    {
        // simply stores the slot id of the item at the slot class
        for (int n = 0; n < _pInventory._heldItems.Count; n++)
        {
            // if the item is equipped
            if (_pInventory._heldItems[n]._isEquipped)
            {
                // will grab the items equip data
                for (int i = 0; i < _pEquipment._equips.Length; i++)
                {
                    // a clientside check to compare both inventory & equipment lists
                    if (_pEquipment._equips[i]._heldItem == _pInventory._heldItems[n])
                    {
                        // will compare each slot attached to equip cell to corresponding equipData
                        for (int j = 0; j < _equipSlots.Length; j++)
                        {
                            // Every slot with a matching tag gets the item, so two slots sharing a
                            // tag both show it.
                            if (_pEquipment._equips[i]._equipTag == _equipSlots[j]._equipSlot_tag)
                            {
                                // hold the slot's inventory id
                                _equipSlots[j]._equipSlot_ID = n;
                                // allow the player to unequip via clicking
                                _equipSlots[j]._equipSlot_Button.interactable = true;
                                // set the foundequipslot sprite equal to the equip's icon
                                if (_pEquipment._equips[i]._scriptableEquip._itemIcon)
                                {
                                    _equipSlots[j]._equipSlot_Icon.enabled = true;
                                    _equipSlots[j]._equipSlot_Icon.sprite = _pEquipment._equips[i]._scriptableEquip._itemIcon;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    #endregion


    #region Prompt Commands

    /// <summary>
    /// Inventory index held between opening the prompt and confirming it.
    /// </summary>
    int _reservedEquipID = 0;

    public void EquipCell_EquipPrompt(int _selectedID)
    {
        _menuCellPromptElement.isEnabled = true;
        _reservedEquipID = _selectedID; // stores item ID selected when activating the prompt element
    }

    /// <summary>
    /// Toggles equip state: unequips when the item is already equipped, otherwise equips. The index
    /// must be valid in _heldItems.
    /// </summary>
    public void PromptCmd_EquipItem(int _selectedID)
    {
        if (!_mainPlayer) return;

        // prevents command spam
        if (_bufferCommandRequest) return;

        // collect player equipment logic
        PlayerInventory _pInventory = _mainPlayer.GetComponent<PlayerInventory>();

        if (!_pInventory._heldItems[_selectedID]._isEquipped)
        {
            // Uses the _pEquipment cached by the cell update, not one fetched here.
            _pEquipment.Cmd_EquipItem(_selectedID);
        }
        else
        {
            _pEquipment.Cmd_UnEquipItem(_selectedID);
        }

        // buffer command request
        Init_CommandBuffer(0.30f);

        // turn off the prompt window
        _menuCellPromptElement.isEnabled = false;
    }

    public void PromptCmd_EquipReservedID()
    {
        if (!_mainPlayer) return;

        // prevents command spam
        if (_bufferCommandRequest) return;

        PromptCmd_EquipItem(_reservedEquipID);
    }

    #endregion
}
