/*
 * Scene component holding global settings: freelancer skills, default element, experience table,
 * base health and mana, attribute assets, base classes, level growth values, per-level point
 * grants, skill cooldown and currency limits. It has no logic.
 */
using UnityEngine;

public class StatLogics : MonoBehaviour
{
    #region ** == Elemental Configuration == **

    [Header("Freelancer General Skills")]
    public ScriptableSkill[] _freelancerGeneralSkills;

    [Header("Elements")]
    public ScriptableCombatElement _defaultCombatElement;
    public ScriptableLevelGainTable _expGainTable;

    [Header("Stat Bases / Growth Modifiers")]
    public int _baseMaxHealth;
    [Space] public int _baseMaxMana;

    [Header("Attributes")]
    public ScriptableStatAttribute[] _statAttributes;

    [Header("Player Base Class Info")]
	public string _emptyClassName = "Freelancer";
    /// <summary>
    /// Starts with three empty slots, which the inspector can resize or fill.
    /// </summary>
    public ScriptablePlayerBaseClass[] _baseClasses = new ScriptablePlayerBaseClass[3];

    [Header("Experience Expodential Rates")]
    public int _maxMainLevel = 100;
    public int _mainLevel_BaseExperience = 99;
    public float _mainLevel_GrowthModifier = 0.45f;
    public float _maxHealth_Mod = 0f;
    public float _maxMana_Mod = 0f;

    [Header("Skill / Attribute Point")]
    public float _skillGlobalCooldown = 1f;
    public int _attributePointsEachLevel = 5;
    public int _inputAttributesEachLevel = 4;
    public int _skillPointsEachLevel = 3;

    [Header("Currency")]
    public string _currencyName = "Currency";
    /// <summary>
    /// The cap is a plain int, and nothing in this component clamps currency to it.
    /// </summary>
    public int _maxCurrency = 99999;

    #endregion
}
