/*
 * Serializable plain record of an item: its name, stack count and limit, four combat stats and two
 * equip flags.
 */
using UnityEngine;
using System;

#region Struct Datas
[Serializable]
public class ItemData
{
    public string _itemName;
    /// <summary>
    /// A new instance holds one unit, with a stack limit of one.
    /// </summary>
    public int _quantity = 1;
    public int _maxQuantity = 1;

    public int _attack;
    public int _defense;
    public int _magicAttack;
    public int _rangedAttack;

    public bool _isEquipped = false;
    public bool _isAltWeapon = false;

    public ItemData() { }
}
#endregion
