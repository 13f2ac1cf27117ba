using UnityEngine;

/// <summary>
/// Inventory tab: one row a held item; items are dropped through the player's inventory.
/// </summary>
public class ItemMenuCell : TabMenuCell
{
    [Header("Item Cell")]
    [SerializeField] private float _dropCommandBuffer = 0.15f;

    public void PromptCmd_DropItem(int _amount, int _selectedID)
    {
        if (!_mainPlayer) return;

        // prevents command spam
        if (_bufferCommandRequest) return;

        _mainPlayer.GetComponent<PlayerInventory>().Cmd_DropItem(_selectedID, _amount);

        Init_CommandBuffer(_dropCommandBuffer);

        _menuCellPromptElement.isEnabled = false;
    }
}
