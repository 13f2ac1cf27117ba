using UnityEngine;

/// <summary>
/// Base item asset. Held items find their asset by _itemName (GameManager.LocateItem).
/// </summary>
[CreateAssetMenu(fileName = "item_", menuName = "ScriptableObjects/Items/Item", order = 0)]
public class ScriptableItem : ScriptableObject
{
    [Header("Scriptable Item")]
    public string _itemName = "new item";
    [TextArea(5, 10)] public string _itemDescription = string.Empty;
    public Sprite _itemIcon = null;
    public ItemRarity _itemRarity = ItemRarity.Common;
    public int _itemValue_sell = 0;
    /// <summary>
    /// Held stacks of this item hold at most this many; equipment never stacks.
    /// </summary>
    public int _maxStackAmount = 1;

    [Header("Item Type")]
    public bool _isEquipmentItem = false;
    public bool _isArmor = false;
}
