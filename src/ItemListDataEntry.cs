/*
 * Shows one inventory item and routes mouse and key input over it to the tab menu.
 * Apply_ItemDataInfo sets the icon and colors the name by rarity. Pointer enter and exit mark the
 * entry highlighted and show or hide the item or equipment tooltip. Each frame Handle_ItemData
 * finds the item's current index in the player's held items and refreshes the quantity or equipped
 * mark. While the entry is highlighted, it also turns clicks and R into equip or drop prompts for
 * that index.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;

public class ItemListDataEntry : ListDataEntry, IPointerEnterHandler, IPointerExitHandler
{
    [Header("Item Cell ListData")]
    public ItemData _itemData;
    public ScriptableItem _scriptableItem;
    [SerializeField] private Image _itemIcon = null;

    /// <summary>
    /// Set by the rarity switch; a rarity outside the four listed cases keeps whatever color the
    /// field already held.
    /// </summary>
    Color _setItemRarityColor;

    [SerializeField] private Text _quantityCounter;
    [SerializeField] private Image _equipIcon;

    void Update() => Handle_ItemData();

    public void Apply_ItemDataInfo()
    {
        if(_itemData._itemName == string.Empty) { return; }

        switch (_scriptableItem._itemRarity)
        {
            case ItemRarity.Trash:
                _setItemRarityColor = Color.grey;
                break;

            case ItemRarity.Common:
                _setItemRarityColor = Color.white;
                break;

            case ItemRarity.Rare:
                _setItemRarityColor = Color.green;
                break;

            case ItemRarity.Exotic:
                _setItemRarityColor = Color.magenta;
                break;

            default:
                break;
        }

        if (_itemIcon)
        {
            _itemIcon.enabled = true;
            _itemIcon.sprite = _scriptableItem._itemIcon;
        }

        _dataNameText.text = _scriptableItem._itemName;
        _dataNameText.color = _setItemRarityColor;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        _isHighlighted = true;

        if (_scriptableItem._isEquipmentItem)
        {
            ToolTipManager._current._equipToolTip.Enable_ToolTip();
            // The cast expects equipment items to be ScriptableEquipment instances and throws
            // InvalidCastException otherwise.
            ToolTipManager._current.Apply_EquipDataToolTip((ScriptableEquipment)_scriptableItem);
            ToolTipManager._current._equipToolTip._itemData = _itemData;
        }
        else
        {
            ToolTipManager._current._itemToolTip.Enable_ToolTip();
            ToolTipManager._current.Apply_ItemDataToolTip(_scriptableItem);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _isHighlighted = false;

        // Both tooltips are hidden because the entry does not record which one it opened.
        ToolTipManager._current._itemToolTip.Disable_ToolTip();
        ToolTipManager._current._equipToolTip.Disable_ToolTip();
    }

    private void Handle_ItemData()
    {
        if(!Player._mainPlayer) { return; }
        if(_itemData._itemName == string.Empty) { return; }
        
        PlayerInventory playerInventory = Player._mainPlayer.GetComponent<PlayerInventory>();

        // The index is found by an == match against the held items each frame, so _dataID follows
        // the item when the list reorders. If there is no match, the old _dataID stays; with
        // several matches, the last one wins.
        for (int i = 0; i < playerInventory._heldItems.Count; i++)
        {
            if(_itemData == playerInventory._heldItems[i])
            {
                _dataID = i;
            }
        }

        bool isEquipment = _scriptableItem._isEquipmentItem;
        if (!isEquipment)
        {
            if(_quantityCounter)
            {
                _quantityCounter.text = $"{_itemData._quantity}";
            }
        }
        else
        {
            if(_equipIcon)
            {
                _equipIcon.enabled = _itemData._isEquipped;
            }
        }

        if (_isHighlighted)
        {
            if(Input.GetMouseButtonDown(1))
            {
                TabMenu._current._selectedListID = _dataID;
                // Equip prompts are offered only while the player is idle, but the selected list
                // ID is recorded either way.
                if(isEquipment    && Player._mainPlayer._currentPlayerAction == PlayerAction.Idle)
                {
                    TabMenu._current._equipCell.EquipCell_EquipPrompt(_dataID);
                }
            }

            if (Input.GetMouseButtonDown(0))
            {
                TabMenu._current._selectedListID = _dataID;
                if (isEquipment && Player._mainPlayer._currentPlayerAction == PlayerAction.Idle)
                {
                    TabMenu._current._equipCell.PromptCmd_EquipItem(_dataID);
                }
            }

            // One press of R asks to drop one item.
            if (Input.GetKeyDown(KeyCode.R))
            {
                TabMenu._current._selectedListID = _dataID;
                TabMenu._current._itemCell.PromptCmd_DropItem(1, _dataID);

                // Closes both tooltips so neither stays open over the drop prompt.
                ToolTipManager._current._itemToolTip.Disable_ToolTip();
                ToolTipManager._current._equipToolTip.Disable_ToolTip();
            }
        }
    }
}
