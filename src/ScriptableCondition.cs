/*
 * Abstract base for buff and condition assets. Subclasses supply the start and end effects.
 * Apply_ConditionToEntity records the condition by name in the entity's synced list, and only the
 * server adds to that list. Of the timing fields, this class reads only _duration, together with
 * the stacking and refresh flags.
 */
using UnityEngine;
using Mirror;

public abstract class ScriptableCondition : ScriptableObject
{
    [Header("Scriptable Condition")]
    public string _conditionName = "new condition / buff";
    [TextArea(5, 10)] public string _conditionDescription = "new description";
    [Tooltip("Repeat rate below or equal to 0 will not repeat this condition.")]
    public float _repeatRate = 0; //how frequently the condition effect repeats... if 0, non repeating
    public float _duration = 1; //the duration the condition / buff lasts
    public bool _isPermanent = false;
    public bool _isStackable = false;
    public bool _isRefreshable = true;

    [Header("Effect")]
    public GameObject _conditionEffectPrefab = null; //visual effect that triggers upon init

    [Header("UI")]
    public Sprite _conditionIcon = null;
    public bool _displayConditionOnUI = true;

    public abstract void Init_ConditionEffect(StatusEntity _targetEntity);
    public abstract void End_ConditionEffect(StatusEntity _targetEntity);

    public void Apply_ConditionToEntity(StatusEntity _targetEntity)
    {
        if (_targetEntity._currentHealth <= 0)
            return;

        // Conditions match by _conditionName, so two assets that share a name count as the same
        // condition.
        for (int i = 0; i < _targetEntity._syncConditions.Count; i++)
        {
            if (_targetEntity._syncConditions[i] == _conditionName)
            {
                // Only the server edits the synced list. A stackable condition adds one more entry
                // per reapplication, so three applications give three entries.
                if (_targetEntity.isServer)
                {
                    if (_isStackable)
                    {
                        _targetEntity._syncConditions.Add(_conditionName);
                    }
                }

                // Refresh runs on server and clients alike. It resets _currentDuration to
                // _duration for every applied entry that points at this asset instance, matching
                // by reference and not by name.
                if (_isRefreshable)
                {
                    for (int j = 0; j < _targetEntity._appliedConditions.Count; j++)
                    {
                        if (_targetEntity._appliedConditions[j]._scriptableCondition == this)
                        {
                            _targetEntity._appliedConditions[j]._currentDuration = _duration;
                        }
                    }
                }

                // Returning after the first match keeps a repeat from being appended again as a
                // fresh entry below.
                return;
            }
        }

        if (_targetEntity.isServer)
        {
            _targetEntity._syncConditions.Add(_conditionName);
        }
    }
}
