/*
 * Serializable record pairing a condition asset with its effect object and two float timers.
 */
using UnityEngine;

[System.Serializable] public class ConditionData
{
    public ScriptableCondition _scriptableCondition;
    public GameObject _conditionEffectObject;
    public float _currentDuration;
    public float _currentRepeatRate;
}
