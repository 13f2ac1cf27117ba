/*
 * Serializable drop-table entry: the item, its percent chance to drop, and the top of its quantity
 * roll.
 */
using UnityEngine;

[System.Serializable]
public class ItemDrop
{
    public ScriptableItem _item;
    [Range(0, 100)] public int _dropWeight = 100;
    [Range(1, 20)] public int _dropQuantity = 1;
}
