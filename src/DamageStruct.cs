/*
 * Payload handed to ITakeDamage.TakeDamage: amount, direction, element, weight, force, level and
 * two hit flags.
 */
using UnityEngine;

public struct DamageStruct
{
    public int _damageValue;
    public Vector3 _dir;
    public ScriptableCombatElement _damageElement;
    public DamageWeight _damageWeight;
    public float _appliedForce;
    public int _passedLevel;

    public bool _isCriticalHit;
    public bool _ignoreIFrames;
}
