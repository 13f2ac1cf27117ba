using UnityEngine;
using Mirror;

/// <summary>
/// Level, experience, points and the combined stat struct of a player. The server computes the
/// stats: base health, mana and max experience from StatLogics by level, plus the held stats of
/// the equipped items, plus the attribute modifiers, plus active combat stat conditions.
/// </summary>
public class PlayerStats : NetworkBehaviour
{
    private PlayerEquipment _pEquipment;
    private PlayerCombat _pCombat;
    private StatusEntity _statusEntity;

    [Header("Player Stats")]
    [SyncVar] public StatStruct _statStruct;
    /// <summary>
    /// Written by ScriptableStatAttribute.Apply_AttributeCalculation during the calculation.
    /// </summary>
    [HideInInspector] public StatStruct _newStatStruct;
    public ScriptablePlayerBaseClass _baseClass = null;

    [Header("Level / Experience")]
    [SyncVar] public int _currentLevel = 1;
    [SyncVar] public int _currentExp = 0;

    [Header("Points")]
    [SyncVar] public int _currentAttributePoints = 0;
    [SyncVar] public int _currentSkillPoints = 0;

    [Header("Attributes")]
    /// <summary>
    /// One entry per StatLogics._statAttributes, same order. Values copied in from a profile are kept.
    /// </summary>
    public readonly SyncList<AttributeStruct> _playerAttributes = new SyncList<AttributeStruct>();

    void Awake()
    {
        _pEquipment = GetComponent<PlayerEquipment>();
        _pCombat = GetComponent<PlayerCombat>();
        _statusEntity = GetComponent<StatusEntity>();
    }

    #region -- Stat Calculations
    [ServerCallback]
    public void Apply_StatCalculations()
    {
        if (!NetworkServer.active) { return; }

        StatLogics _statLogics = GameManager._current._statLogics;
        Init_PlayerAttributes(_statLogics);

        // Base stats by level; the same growth is mirrored on Creep.LoadScriptableCreepData.
        StatStruct _stats = new StatStruct();
        _stats._maxHealth = (int)Mathf.Floor(_statLogics._baseMaxHealth * Mathf.Pow(_statLogics._maxHealth_Mod, _currentLevel));
        _stats._maxMana = (int)Mathf.Floor(_statLogics._baseMaxMana * Mathf.Pow(_statLogics._maxMana_Mod, _currentLevel));
        // Experience curve, mirrored on Creep.Grant_PlayerExp.
        _stats._maxExp = (int)Mathf.Floor(_statLogics._mainLevel_BaseExperience * Mathf.Pow(_statLogics._mainLevel_GrowthModifier, _currentLevel));

        // Held stats of the equipped items; only the weapon slot in use counts.
        for (int i = 0; i < _pEquipment._equips.Length; i++)
        {
            EquipData _equip = _pEquipment._equips[i];
            if (_equip._heldItem == null) { continue; }
            if (_equip._equipTag == "Weapon" && _pCombat._isUsingAltWeapon) { continue; }
            if (_equip._equipTag == "Alt Weapon" && !_pCombat._isUsingAltWeapon) { continue; }

            _stats._attack += _equip._heldItem._attack;
            _stats._defense += _equip._heldItem._defense;
            _stats._magicAttack += _equip._heldItem._magicAttack;
            _stats._rangedAttack += _equip._heldItem._rangedAttack;
        }

        // Attribute modifiers, each added onto the running total.
        for (int i = 0; i < _statLogics._statAttributes.Length; i++)
        {
            _newStatStruct = _stats;
            _statLogics._statAttributes[i].Apply_AttributeCalculation(this, _playerAttributes[i]._attributeValue, _stats);
            _stats = _newStatStruct;
        }

        _statStruct = _stats;

        // Active combat stat conditions add onto the result again (ending ones are already removed).
        for (int i = 0; i < _statusEntity._appliedConditions.Count; i++)
        {
            if (_statusEntity._appliedConditions[i]._scriptableCondition is ScriptableCombatStatCondition _combatCondition)
            {
                _combatCondition.Init_ConditionEffect(_statusEntity);
            }
        }
    }

    /// <summary>
    /// Fills the attribute list from StatLogics._statAttributes (value 0) where it has no entry yet.
    /// </summary>
    void Init_PlayerAttributes(StatLogics _statLogics)
    {
        for (int i = _playerAttributes.Count; i < _statLogics._statAttributes.Length; i++)
        {
            _playerAttributes.Add(new AttributeStruct
            {
                _attributeName = _statLogics._statAttributes[i]._attributeName,
                _attributeID = i,
                _attributeValue = 0
            });
        }
    }
    #endregion

    #region -- Experience / Levels
    /// <summary>
    /// Adds experience; each time it reaches max experience the player levels up (up to
    /// _maxMainLevel) and gains attribute and skill points. _sourceLevel is the level of what gave it.
    /// </summary>
    [ServerCallback]
    public void GainExp(int _value, int _sourceLevel)
    {
        if (!NetworkServer.active) { return; }

        StatLogics _statLogics = GameManager._current._statLogics;
        if (_currentLevel >= _statLogics._maxMainLevel) { return; }

        _currentExp += _value;

        while (_currentLevel < _statLogics._maxMainLevel && _currentExp >= _statStruct._maxExp)
        {
            _currentExp -= _statStruct._maxExp;
            _currentLevel++;
            _currentAttributePoints += _statLogics._attributePointsEachLevel;
            _currentSkillPoints += _statLogics._skillPointsEachLevel;
            Apply_StatCalculations();
        }

        if (_currentLevel >= _statLogics._maxMainLevel) { _currentExp = 0; }
    }
    #endregion

    #region -- Attribute Points
    /// <summary>
    /// Spends previewed attribute points on one attribute (the stats cell calls it on apply).
    /// </summary>
    [Command]
    public void Cmd_ApplyAttributePoints(int _attributeIndex, int _points)
    {
        if (_attributeIndex < 0 || _attributeIndex >= _playerAttributes.Count) { return; }
        if (_points <= 0 || _points > _currentAttributePoints) { return; }

        AttributeStruct _attribute = _playerAttributes[_attributeIndex];
        _attribute._attributeValue += _points;
        _playerAttributes[_attributeIndex] = _attribute;
        _currentAttributePoints -= _points;

        Apply_StatCalculations();
    }
    #endregion
}
