/*
 * Server-side condition that changes current health and mana. Init adds either a flat amount or a
 * percentage of the target's maximum. End adds a separate flat amount. Nothing runs on clients or
 * for targets at zero or less health.
 */
using UnityEngine;
using Mirror;

[CreateAssetMenu(fileName = "statusCondition_", menuName = "ScriptableObjects/Buffs and Conditions/Status Condition", order = 0)]
public class ScriptableStatusCondition : ScriptableCondition
{
    [Header("Status Condition")]
    public int _applyHealth = 0;
    public int _applyMana = 0;
    public bool _usePercentageOfMaxHealth;
    public bool _usePercentageOfMaxMana;

    [Space]
    public int _endApplyHealth = 0;
    public int _endApplyMana = 0;

    public override void Init_ConditionEffect(StatusEntity _targetEntity)
    {
        if (!_targetEntity.isServer || _targetEntity._currentHealth <= 0)
            return;

        // In flat mode a negative value damages or drains.
        if (!_usePercentageOfMaxHealth)
            _targetEntity._currentHealth = _targetEntity._currentHealth + _applyHealth;
        else
        {
            // Stays 0 for a target that is neither player nor creep, so percentage mode changes
            // nothing for it.
            int _perOfMaxHealth = 0;

            if (_targetEntity._isPlayer)
            {
                // Integer math multiplies first and then truncates, so max health 250 at 10 gives
                // 25, and 95 at 10 gives 9.
                _perOfMaxHealth = ((_targetEntity._isPlayer.GetComponent<PlayerStats>()._statStruct._maxHealth * _applyHealth) / 100);
            }

            // Checked after the player branch, so a target flagged as both uses the creep value.
            if (_targetEntity._isCreep)
            {
                _perOfMaxHealth = ((_targetEntity._isCreep._MaxHealth * _applyHealth) / 100);
            }

            _targetEntity._currentHealth = _targetEntity._currentHealth + _perOfMaxHealth;
        }

        if (!_usePercentageOfMaxMana)
            _targetEntity._currentMana = _targetEntity._currentMana + _applyMana;
        else
        {
            int _perOfMaxMana = 0;

            if (_targetEntity._isPlayer)
            {
                _perOfMaxMana = ((_targetEntity._isPlayer.GetComponent<PlayerStats>()._statStruct._maxMana * _applyMana) / 100);
            }

            if (_targetEntity._isCreep)
            {
                _perOfMaxMana = ((_targetEntity._isCreep._MaxMana * _applyMana) / 100);
            }

            _targetEntity._currentMana = _targetEntity._currentMana + _perOfMaxMana;
        }
    }

    public override void End_ConditionEffect(StatusEntity _targetEntity)
    {
        if (!_targetEntity.isServer || _targetEntity._currentHealth <= 0)
            return;

        // End uses flat values regardless of the percentage flags Init used.
        _targetEntity._currentHealth = _targetEntity._currentHealth + _endApplyHealth;
        _targetEntity._currentMana = _targetEntity._currentMana + _endApplyMana;
    }
}
