/*
 * Condition that adds flat attack, defense and max health and mana while active. Init adds them to
 * the player's PlayerStats struct or to the creep's fields. End subtracts them from creeps, but
 * for players it calls Apply_StatCalculations instead of subtracting. Both methods skip targets at
 * zero or less health.
 */
using UnityEngine;
using Mirror;

[CreateAssetMenu(fileName = "combatStatCondition_", menuName = "ScriptableObjects/Buffs and Conditions/Combat Stat Condition", order = 3)]
public class ScriptableCombatStatCondition : ScriptableCondition
{
    [Header("Scriptable Combat Condition")]
    public int _addAttack;
    public int _addDefense;
    public int _addMagicAttack;
    public int _addRangedAttack;
    public float _addEvasion;
    public float _addCritChance;

    [Space]
    public int _addMaxHealth;
    public int _addMaxMana;

    public override void Init_ConditionEffect(StatusEntity _targetEntity)
    {
        if (_targetEntity._currentHealth <= 0)
            return;

        // A target flagged as both player and creep gets both branches, since each branch checks
        // its own flag.
        if (_targetEntity._isPlayer)
        {
            var player = _targetEntity.GetComponent<PlayerStats>();
            player._statStruct._attack += _addAttack;
            player._statStruct._defense += _addDefense;
            player._statStruct._magicAttack += _addMagicAttack;
            player._statStruct._rangedAttack += _addRangedAttack;

            player._statStruct._maxHealth += _addMaxHealth;
            player._statStruct._maxMana += _addMaxMana;
        }

        if (_targetEntity._isCreep)
        {
            _targetEntity._isCreep._attack += _addAttack;
            _targetEntity._isCreep._defense += _addDefense;

            _targetEntity._isCreep._MaxHealth += _addMaxHealth;
            _targetEntity._isCreep._MaxMana += _addMaxMana;
        }
    }

    public override void End_ConditionEffect(StatusEntity _targetEntity)
    {
        if (_targetEntity._currentHealth <= 0)
            return;

        if (_targetEntity._isPlayer)
        {
            var player = _targetEntity.GetComponent<PlayerStats>();
            // Player bonuses are not subtracted here; their removal rests on what
            // Apply_StatCalculations rebuilds.
            player.Apply_StatCalculations();
        }

        if (_targetEntity._isCreep)
        {
            // Reverses the exact amounts Init added, so the asset's values must stay unchanged
            // between the Init and End calls.
            _targetEntity._isCreep._attack -= _addAttack;
            _targetEntity._isCreep._defense -= _addDefense;

            _targetEntity._isCreep._MaxHealth -= _addMaxHealth;
            _targetEntity._isCreep._MaxMana -= _addMaxMana;
        }
    }
}
