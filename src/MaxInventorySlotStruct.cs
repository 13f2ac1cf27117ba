/*
 * Serializable limits for inventory, equipment and quest item slot counts.
 */
using System;

[Serializable]
public struct MaxInventorySlotStruct
{
    public int _maxInventorySlots;
    public int _maxEquipmentSlots;
    public int _maxQuestItemSlots;
}
