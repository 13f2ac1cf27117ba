/*
 * Fills a tooltip for a general, non-equipment item on each frame from `_scriptItem`: name,
 * optional description, rarity text and color, icon, type label and sell value in the game's
 * currency. Clearing `_scriptItem` through `Disable_ToolTip` makes the next `Update` hide the
 * tooltip again through the early return.
 */
using UnityEngine.UI;
using UnityEngine;
using Mirror;
using TMPro;

public class ItemToolTip : TooltipElement
{    
    [Header("Item Tooltip")]
	public ScriptableItem _scriptItem = null;

	// Item Tooltip Params
	[SerializeField] private Text _itemToolTipType = null;
	[SerializeField] private Text _itemToolTipValue = null;
	[SerializeField] private Image _itemIconBackground = null;

    public override void Update()
    {
        base.Update();

        Apply_ItemStats();
    }

    public override void Disable_ToolTip()
    {
        base.Disable_ToolTip();

        // With the item cleared, each later `Update` calls `Disable_ToolTip` again until a new
        // `_scriptItem` is set.
        _scriptItem = null;
    }

    // Apply Item Stats
    public void Apply_ItemStats()
    {
        // If Not Holding Item -- Terminate
        if (!_scriptItem)
        {
            Disable_ToolTip();

            return;
        }

        // Tooltip Name
        _toolTipName.text = _scriptItem._itemName ?? "";

        // Toggle Description Container
        if (string.IsNullOrEmpty(_scriptItem._itemDescription))
            _toolTipDescription.gameObject.SetActive(false);
        else
        {
            _toolTipDescription.gameObject.SetActive(true);
            _toolTipDescription.text = _scriptItem._itemDescription ?? "";
        }

        // Setting Color For Item Tiers
        switch (_scriptItem._itemRarity)
        {
            // Rarities other than these four keep the colors from the item shown before.
            case ItemRarity.Trash :
                _toolTipName.color = Color.gray; 
                _toolTipSubName.color = Color.gray;
                _itemIconBackground.color = Color.gray;
                    break;

            case ItemRarity.Common :
                _toolTipName.color = Color.white; 
                _toolTipSubName.color = Color.white;
                _itemIconBackground.color = Color.white;
                    break;

            case ItemRarity.Rare :
                _toolTipName.color = Color.green; 
                _toolTipSubName.color = Color.green;
                _itemIconBackground.color = Color.green;
                    break;

            case ItemRarity.Exotic :
                _toolTipName.color = Color.magenta; 
                _toolTipSubName.color = Color.magenta;
                _itemIconBackground.color = Color.magenta;
                    break;
        }

        // Tooltip Subname (Item Rarity)
        _toolTipSubName.text = $"{_scriptItem._itemRarity}";

        // Tooltip Icon
        _toolTipIcon.sprite = _scriptItem._itemIcon;

        // Type Detection
        if (_scriptItem.GetType() == typeof(ScriptableConsumable))
            _itemToolTipType.text = "Consumable";
        else
            _itemToolTipType.text = "Item";

        // Display Sell Value
         _itemToolTipValue.text = $"Sell Value: {_scriptItem._itemValue_sell} {GameManager._current._statLogics._currencyName}";
    }
}
