/*
 * Attribute asset whose modifier entries turn an attribute value and the player's level into stat
 * bonuses. Apply_AttributeCalculation runs only on the server and stores its result in the
 * player's _newStatStruct. Project_AttributeCalculation runs only on the local player's client and
 * writes the same result to the tab menu's stats cell as a preview. Both use CalculateStatStruct,
 * which adds each entry's bonus to the StatStruct it receives and returns it.
 */
using UnityEngine;

[System.Serializable] public class AttributeModifierStruct
{
    public StatStruct _statStruct;
    public float _statIncreasePercentage;
    public float _statDampen; // Larger _statDampen equals smaller rate increase.

    /// <summary>
    /// Multiplied by the level to give a flat bonus, which is truncated to an int and added to each
    /// positive stat.
    /// </summary>
    [Space] public float _statBaseMultiplier = 0.05f;
}

[CreateAssetMenu(fileName = "attribute_", menuName = "ScriptableObjects/Game Logic/Stat Attribute", order = 3)]
public class ScriptableStatAttribute : ScriptableObject
{
    public string _attributeName;
    public Sprite _attributeIcon;
    [TextArea(5, 10)] public string _attributeDescriptor;

    [Header("Combat Stat Modifiers")]
    public AttributeModifierStruct[] _statStructs;


    #region **  Calculation Function Callouts  **

    public void Apply_AttributeCalculation (PlayerStats _pStats, int _atbValue, StatStruct _statStruct)
    {
        // Only the server writes the real result; on a client this call returns without effect.
        if (!_pStats.isServer) { return; }
        _pStats._newStatStruct = CalculateStatStruct(_pStats, _atbValue, _statStruct);
    }
    public void Project_AttributeCalculation(PlayerStats _pStats, int _atbValue, StatStruct _statStruct)
    {
        // The preview is built only on the owning client; copies of other players return early.
        if (!_pStats.isClient) { return; }
        if (!_pStats.isLocalPlayer) { return; }

        TabMenu._current._statsCell._projectionStatStruct = CalculateStatStruct(_pStats, _atbValue, _statStruct);
    }

    #endregion


    #region ** Base Stat Changes =====(Use this to create a base mathematic equation)

    public StatStruct CalculateStatStruct (PlayerStats _pStats, int _atbValue, StatStruct _statStruct)
    {
        // Example: percentage 0.1, attribute 10, level 5, dampen 2 gives a total of
        // 0.1*10*(5+0.5)=5.5, and 5.5/2=2.75 truncates to 2. The level bonus is 5*0.05=0.25, which
        // truncates to 0, so an attack weight of 3 adds 3*2+0=6.
        int _currentLevel = _pStats._currentLevel;

        for (int i = 0; i < _statStructs.Length; i++)
        {
            // Stat is increased by (=== STAT INCREASE PERCENTAGE * ATB VALUE * (LEVEL + (1 / STAT DAMPEN))) === //
            float _incrTtl = _statStructs[i]._statIncreasePercentage * _atbValue * (_currentLevel + (1f / _statStructs[i]._statDampen));
            float _basicLevel = _currentLevel * _statStructs[i]._statBaseMultiplier;
            // Only stats with a positive weight in the entry gain anything; the weight multiplies
            // the truncated, dampened total.
            if (_statStructs[i]._statStruct._attack > 0) { _statStruct._attack += _statStructs[i]._statStruct._attack * (int)(_incrTtl / _statStructs[i]._statDampen) + (int)_basicLevel; }
            if (_statStructs[i]._statStruct._magicAttack > 0) { _statStruct._magicAttack += _statStructs[i]._statStruct._magicAttack * (int)(_incrTtl / _statStructs[i]._statDampen) + (int)_basicLevel; }
            if (_statStructs[i]._statStruct._rangedAttack > 0) { _statStruct._rangedAttack += _statStructs[i]._statStruct._rangedAttack * (int)(_incrTtl / _statStructs[i]._statDampen) + (int)_basicLevel; }
            if (_statStructs[i]._statStruct._defense > 0) { _statStruct._defense += _statStructs[i]._statStruct._defense * (int)(_incrTtl / _statStructs[i]._statDampen) + (int)_basicLevel; }
            if (_statStructs[i]._statStruct._maxHealth > 0) { _statStruct._maxHealth += _statStructs[i]._statStruct._maxHealth * (int)(_incrTtl / _statStructs[i]._statDampen) + (int)_basicLevel; }
            if (_statStructs[i]._statStruct._maxMana > 0) { _statStruct._maxMana += _statStructs[i]._statStruct._maxMana * (int)(_incrTtl / _statStructs[i]._statDampen) + (int)_basicLevel; }
            // == END CALC
        }
        return _statStruct;
    }

    #endregion
}
