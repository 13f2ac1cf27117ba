/*
 * Serializable pairing of a stat attribute asset with the points required to equip.
 */
using System;

[Serializable]
public struct EquipAttributeRequirement
{
    public ScriptableStatAttribute _scriptAttribute;
    public int _requiredAttributePoints;
}
