/*
 * Serializable stat block: integer maxima, three attack kinds with matching critical bonuses, and
 * defense, plus float evasion and critical chances.
 */
using System;

[Serializable]
public struct StatStruct
{
    public int _maxHealth;
    public int _maxMana;
    public int _maxExp;
    public int _attack;
    public int _magicAttack;
    public int _rangedAttack;

    public int _criticalAttackBonus;
    public int _criticalMagicAttackBonus;
    public int _criticalRangedAttackBonus;
    public int _defense;
    public float _evasionChance;
    public float _critChance;
}
