using UnityEngine;

/// <summary>
/// Base of every item that goes into an equip slot. _statArray is the base roll of a new item,
/// _statArrayRange the random extra a drop may get.
/// </summary>
public class ScriptableEquipment : ScriptableItem
{
    [Header("Equipment Requirements")]
    public int _levelRequirement = 1;
    public ScriptablePlayerBaseClass _baseClassRequirement = null;
    public EquipAttributeRequirement[] _attributeRequirements = new EquipAttributeRequirement[0];

    [Header("Equipment Conditions")]
    public ScriptableCondition[] _equipConditions = new ScriptableCondition[0];

    [Header("Equipment Stats")]
    public StatStruct _statArray;
    public StatStruct _statArrayRange;

    public ScriptableEquipment()
    {
        _isEquipmentItem = true;
    }
}
