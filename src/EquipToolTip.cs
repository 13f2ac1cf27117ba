/*
 * Builds an equipment tooltip anew each frame from `_scriptEquip`, the item definition, and
 * `_itemData`, the stat values shown. It checks both against the main player's level, class,
 * attributes and the item already worn in the same slot. `Update` runs the base tooltip logic and
 * then `Apply_EquipStats`, which reads `PlayerEquipment`, `PlayerCombat` and `PlayerStats` from
 * `Player._mainPlayer` and the currency name from `GameManager._current`, so those must exist
 * while a definition is set. Clearing `_scriptEquip` through `Disable_ToolTip` makes the next
 * `Apply_EquipStats` take its early return and hide the tooltip again.
 */
using System;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

public class EquipToolTip : TooltipElement
{
	[Header("Equip ToolTip")]
	public ScriptableEquipment _scriptEquip = null;
    /// <summary>
    /// Holds the stat values (attack, magic, ranged, defense) listed and compared in the stats
    /// block; `_scriptEquip` supplies only the name, rarity, requirements, conditions and type.
    /// </summary>
    public ItemData _itemData = null;

	// Equip Specific Tooltip Params
	[SerializeField] private Image _equipIconBackground = null;
	[SerializeField] private Text _equipToolTipType = null;
	[SerializeField] private Text _equipToolTipValue = null;
	[SerializeField] private Text _equipLevelRequirement = null;
	[SerializeField] private Text _equipClassRequirement = null;
	[SerializeField] private Text _equipAttributeRequirement = null;
	[SerializeField] private Text _equipStatsDisplay = null;
	[SerializeField] private Text _equipConditionListing = null;

    public override void Update()
    {
        base.Update();

        // Every text and color is written on every frame, so changes to the player's level, stats
        // or gear show up while the tooltip stays open.
        Apply_EquipStats();
    }

    public override void Disable_ToolTip()
    {
        base.Disable_ToolTip();

        // With the definition cleared, each later `Update` reaches the null check in
        // `Apply_EquipStats` and calls `Disable_ToolTip` again, until a new `_scriptEquip` is set.
        _scriptEquip = null;
    }

    // Apply Equip Stats
    public void Apply_EquipStats()
    {
        // If Not Holding Equipment -- Terminate
        if (!_scriptEquip)
        {
            // Returns before any player component is read, so a hidden tooltip does not touch
            // `Player._mainPlayer`.
            Disable_ToolTip();

            return;
        }

        // Player Params
        PlayerEquipment _currentEquipment = Player._mainPlayer.GetComponent<PlayerEquipment>();
        PlayerCombat _CURRENT_COMBAT = Player._mainPlayer.GetComponent<PlayerCombat>();
        PlayerStats _CURRENT_STATS = Player._mainPlayer.GetComponent<PlayerStats>();
        // Equip Data
        EquipData _holdingEquipData = null;

        // Tooltip Name
        _toolTipName.text = _scriptEquip._itemName ?? "";
        // Item Rarity Name
        _toolTipSubName.text = $"{_scriptEquip._itemRarity}";
        // Tooltip Icon
        _toolTipIcon.sprite = _scriptEquip._itemIcon;

        // Toggle Equip Level Requirement
        if (_scriptEquip._levelRequirement > 1)
        {
            // A requirement of 1 or less hides this line, so items usable from level 1 show no
            // level text.
            _equipLevelRequirement.gameObject.SetActive(true);

            // Display Level Requirement
            if (_CURRENT_STATS._currentLevel < _scriptEquip._levelRequirement)
                _equipLevelRequirement.text = $"<color=red>Requires Level {_scriptEquip._levelRequirement}</color>";
            else
                _equipLevelRequirement.text = $"Requires Level {_scriptEquip._levelRequirement}";
        }
        else
            _equipLevelRequirement.gameObject.SetActive(false);

        // Toggle Class Requirement
        if (_scriptEquip._baseClassRequirement)
        {
            _equipClassRequirement.gameObject.SetActive(true);

            // Compares the player's class object with the required one; a mismatch shows the class
            // name in red.
            if (_CURRENT_STATS._baseClass != _scriptEquip._baseClassRequirement)
                _equipClassRequirement.text = "<color=red>Class: " + _scriptEquip._baseClassRequirement._baseClassName + "</color>";
            else
                _equipClassRequirement.text = "Class: " + _scriptEquip._baseClassRequirement._baseClassName;
        }
        else    // Hide Class
            _equipClassRequirement.gameObject.SetActive(false);

        // Toggle Description Container
        if (string.IsNullOrEmpty(_scriptEquip._itemDescription))
            _toolTipDescription.gameObject.SetActive(false);
        else
        {
            _toolTipDescription.gameObject.SetActive(true);
            _toolTipDescription.text = _scriptEquip._itemDescription ?? "";
        }
        
        // Attribute Requirements
        if (_scriptEquip._attributeRequirements.Length > 0)
        {
            // The text is reset to the header on each frame before lines are appended, so entries
            // never pile up across frames.
            _equipAttributeRequirement.text = "Attribute Requirement:\n";
            for (int i = 0; i < _scriptEquip._attributeRequirements.Length; i++)
            {
                // Starts as a new default `AttributeStruct`, so a required attribute the player
                // does not have is checked against that default value.
                AttributeStruct _FOUND_ATTRIBUTE = new AttributeStruct();

                // Matches by attribute name; if several player attributes share the name, the last
                // one in the list is used.
                for (int a = 0; a < _CURRENT_STATS._playerAttributes.Count; a++)
                    if (_CURRENT_STATS._playerAttributes[a]._attributeName == _scriptEquip._attributeRequirements[i]._scriptAttribute._attributeName)
                        _FOUND_ATTRIBUTE = _CURRENT_STATS._playerAttributes[a];

                // Shows the requirement in red only when the player's value is strictly lower; for
                // example, needing 10 with exactly 10 shows it plain.
                if (_scriptEquip._attributeRequirements[i]._requiredAttributePoints > _FOUND_ATTRIBUTE._attributeValue)
                    _equipAttributeRequirement.text += $"<color=red>{_scriptEquip._attributeRequirements[i]._requiredAttributePoints} {_scriptEquip._attributeRequirements[i]._scriptAttribute._attributeName}</color> \n";
                else
                    _equipAttributeRequirement.text += $"{_scriptEquip._attributeRequirements[i]._requiredAttributePoints} {_scriptEquip._attributeRequirements[i]._scriptAttribute._attributeName} \n";
            }
        }
        else
            _equipAttributeRequirement.text = string.Empty;

        // Monetary Display Value
        _equipToolTipValue.text = $"Sell Value: {_scriptEquip._itemValue_sell} {GameManager._current._statLogics._currencyName}";
        // Setting Color For Item Tiers
        switch (_scriptEquip._itemRarity)
        {
            // Only these four rarities set colors; any other value leaves the colors from the item
            // shown before.
            case ItemRarity.Trash : 
                _toolTipName.color = Color.gray;
                _toolTipSubName.color = Color.gray;
                _equipIconBackground.color = Color.gray;
                break;
            case ItemRarity.Common : 
                _toolTipName.color = Color.white;
                _toolTipSubName.color = Color.white;
                _equipIconBackground.color = Color.white;
                break;
            case ItemRarity.Rare : 
                _toolTipName.color = Color.green;
                _toolTipSubName.color = Color.green;
                _equipIconBackground.color = Color.green;
                break;
            case ItemRarity.Exotic : 
                _toolTipName.color = Color.magenta;
                _toolTipSubName.color = Color.magenta;
                _equipIconBackground.color = Color.magenta;
                break;
        }

        // Equip Conditions
        EquipData _currentHelm = null;
        EquipData _currentChest = null;
        EquipData _currentLeggings = null;
        EquipData _currentCape = null;
        EquipData _currentRing = null;
        EquipData _currentShield = null;

        // Grab Current Equipment
        for (int i = 0; i < _currentEquipment._equips.Length; i++)
        {
            // If several equips share a tag, the last match in `_equips` fills that slot variable.
            if (_currentEquipment._equips[i]._equipTag == "Helm")
                _currentHelm = _currentEquipment._equips[i];
            if (_currentEquipment._equips[i]._equipTag == "Chest")
                _currentChest = _currentEquipment._equips[i];
            if (_currentEquipment._equips[i]._equipTag == "Leggings")
                _currentLeggings = _currentEquipment._equips[i];
            if (_currentEquipment._equips[i]._equipTag == "Cape")
                _currentCape = _currentEquipment._equips[i];
            if (_currentEquipment._equips[i]._equipTag == "Ring")
                _currentRing = _currentEquipment._equips[i];
            if (_currentEquipment._equips[i]._equipTag == "Shield")
                _currentShield = _currentEquipment._equips[i];
        }

        // Detect Type
        if (_scriptEquip.GetType() == typeof(ScriptableHelm))
        {
            // Type is found by exact runtime type with `GetType() ==`, so a class derived from one
            // of these types matches no branch.
            _equipToolTipType.text = "Helm";
            _holdingEquipData = _currentHelm;
        }
        if (_scriptEquip.GetType() == typeof(ScriptableChestpiece))
        {
            _equipToolTipType.text = "Chestpiece";
            _holdingEquipData = _currentChest;
        }
        if (_scriptEquip.GetType() == typeof(ScriptableLeggings))
        {
            _equipToolTipType.text = "Leggings";
            _holdingEquipData = _currentLeggings;
        }
        if (_scriptEquip.GetType() == typeof(ScriptableCape))
        {
            _equipToolTipType.text = "Cape";
            _holdingEquipData = _currentCape;
        }
        if (_scriptEquip.GetType() == typeof(ScriptableRing))
        {
            _equipToolTipType.text = "Ring";
            _holdingEquipData = _currentRing;
        }
        if (_scriptEquip.GetType() == typeof(ScriptableWeapon))
        {
            ScriptableWeapon _scriptWeapon = (ScriptableWeapon)_scriptEquip;

            // Weapons are compared with the weapon `PlayerCombat` reports as in use, main or
            // alternate, not with a tagged slot.
            _equipToolTipType.text = _scriptWeapon.weaponType._weaponTypeName + " Weapon";

            // Checking Against Weapon Type -- Primary Or Secondary Weapons
            if (_CURRENT_COMBAT._isUsingAltWeapon)
                _holdingEquipData = _CURRENT_COMBAT._foundAltWeaponEquip;
            else
                _holdingEquipData = _CURRENT_COMBAT._foundWeaponEquip;
        }
        if (_scriptEquip.GetType() == typeof(ScriptableShield))
        {
            _equipToolTipType.text = "Shield";
            _holdingEquipData = _currentShield;
        }

        // Item Stats
        _equipStatsDisplay.text = string.Empty;

        // If Player Has No Item Equipped In Slot - Display Basic Tooltip
        if (!_holdingEquipData._scriptableEquip)
        {
            // With nothing worn in that slot, each stat above zero is listed in lime with its own
            // value and nothing is compared.
            if (_itemData._attack > 0)
                _equipStatsDisplay.text += $"<color=lime>+{_itemData._attack} ATK</color> \n";
            if (_itemData._magicAttack > 0)
                _equipStatsDisplay.text += $"<color=lime>+{_itemData._magicAttack} MGK</color> \n";
            if (_itemData._rangedAttack > 0)
                _equipStatsDisplay.text += $"<color=lime>+{_itemData._rangedAttack} RGK</color> \n";
            if (_itemData._defense > 0)
                _equipStatsDisplay.text += $"<color=lime>+{_itemData._defense} DEF</color> \n";
        }
        else    // Player Has Item Equipped - Checking Against Duplicate Item
        {
            // Each stat gets red if the worn item is higher, plain if equal and non-zero, green if
            // lower. A drop shows the difference, e.g. worn ATK 12 vs new 8 shows "-4 ATK" in red;
            // otherwise the new item's value shows.
            if (_holdingEquipData._heldItem._attack > _itemData._attack)
                _equipStatsDisplay.text += $"<color=red>-{_holdingEquipData._heldItem._attack - _itemData._attack} ATK</color> \n";
            // When the worn and new values are both zero, none of the three checks adds a line, so
            // a stat missing from both items is left out.
            if (_holdingEquipData._heldItem._attack == _itemData._attack && _itemData._attack > 0)
                _equipStatsDisplay.text += $"+{_itemData._attack} ATK \n";
            if (_holdingEquipData._heldItem._attack < _itemData._attack)
                _equipStatsDisplay.text += $"<color=lime>+{_itemData._attack} ATK</color> \n";

            // Magic attack follows the same three-way rule as attack.
            if (_holdingEquipData._heldItem._magicAttack > _itemData._magicAttack)
                _equipStatsDisplay.text += $"<color=red>-{_holdingEquipData._heldItem._magicAttack - _itemData._magicAttack} MGK</color> \n";
            if (_holdingEquipData._heldItem._magicAttack == _itemData._magicAttack && _itemData._magicAttack > 0)
                _equipStatsDisplay.text += $"+{_itemData._magicAttack} MGK \n";
            if (_holdingEquipData._heldItem._magicAttack < _itemData._magicAttack)
                _equipStatsDisplay.text += $"<color=lime>+{_itemData._magicAttack} MGK</color> \n";

            // Ranged attack follows the same three-way rule as attack.
            if (_holdingEquipData._heldItem._rangedAttack > _itemData._rangedAttack)
                _equipStatsDisplay.text += $"<color=red>-{_holdingEquipData._heldItem._rangedAttack - _itemData._rangedAttack} RGK</color> \n";
            if (_holdingEquipData._heldItem._rangedAttack == _itemData._rangedAttack && _itemData._rangedAttack > 0)
                _equipStatsDisplay.text += $"+{_itemData._rangedAttack} RGK \n";
            if (_holdingEquipData._heldItem._rangedAttack < _itemData._rangedAttack)
                _equipStatsDisplay.text += $"<color=lime>+{_itemData._rangedAttack} RGK</color> \n";

            // Defense follows the same three-way rule as attack.
            if (_holdingEquipData._heldItem._defense > _itemData._defense)
                _equipStatsDisplay.text += $"<color=red>-{_holdingEquipData._heldItem._defense - _itemData._defense} DEF</color> \n";
            if (_holdingEquipData._heldItem._defense == _itemData._defense && _itemData._defense > 0)
                _equipStatsDisplay.text += $"+{_itemData._defense} DEF \n";
            if (_holdingEquipData._heldItem._defense < _itemData._defense)
                _equipStatsDisplay.text += $"<color=lime>+{_itemData._defense} DEF</color> \n";
        }
        
        // Evaluate Additional Equip Conditions
        if (_scriptEquip._equipConditions.Length >= 1)
        {
            _equipConditionListing.gameObject.SetActive(true);
            // The header and entries are rebuilt from scratch on each frame.
            _equipConditionListing.text = "On Equip Conditions: \n";

            for (int i = 0; i < _scriptEquip._equipConditions.Length; i++)
                {
                    // Each entry reads as "name - description".
                    _equipConditionListing.text += _scriptEquip._equipConditions[i]._conditionName + " - " + _scriptEquip._equipConditions[i]._conditionDescription;
                
                    // A newline goes between entries but not after the last one, so the listing
                    // has no trailing blank line.
                    if (i < _scriptEquip._equipConditions.Length - 1)
                        _equipConditionListing.text += "\n"; 
                }
        }
        else
        {
            // An item without conditions hides the whole listing.
            _equipConditionListing.gameObject.SetActive(false);
        }
    }
}
