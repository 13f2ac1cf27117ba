/*
 * Serializable item record: name, quantity and its cap, equip and alternate-weapon flags, and four
 * combat stats.
 */
using System;

[Serializable]
public struct ItemStruct
{
    public string _itemName;
    public int _quantity;
    public int _maxQuantity;
    public bool _isEquipped;
    public bool _isAltWeapon;

    public int _attack;
    public int _defense;
    public int _magicAttack;
    public int _rangedAttack;
}
