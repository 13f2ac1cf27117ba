using UnityEngine;
using Mirror;

public partial class StatusEntity
{
    /// <summary>
    /// Keeps _appliedConditions index-aligned with _syncConditions on every instance. An added name
    /// becomes a ConditionData (full duration, its effect object) and runs the condition's effect;
    /// the local player also gets a HUD icon. A removed entry loses its icon and effect object and
    /// then runs the end effect (after removal, so a stat recalculation no longer counts it).
    /// </summary>
    void OnConditionsUpdated(SyncList<string>.Operation _op, int _index, string _oldItem, string _newItem)
    {
        switch (_op)
        {
            case SyncList<string>.Operation.OP_ADD:
                Add_AppliedCondition(_newItem);
                break;

            case SyncList<string>.Operation.OP_REMOVEAT:
                Remove_AppliedCondition(_index);
                break;
        }
    }

    void Add_AppliedCondition(string _conditionName)
    {
        ScriptableCondition _scriptCondition = GameManager._current.LocateCondition(_conditionName);

        ConditionData _condition = new ConditionData
        {
            _scriptableCondition = _scriptCondition,
            _currentDuration = _scriptCondition._duration,
            _currentRepeatRate = 0f
        };

        if (_scriptCondition._conditionEffectPrefab)
        {
            _condition._conditionEffectObject = Instantiate(_scriptCondition._conditionEffectPrefab, transform.position, Quaternion.identity);
        }

        _appliedConditions.Add(_condition);
        _scriptCondition.Init_ConditionEffect(this);

        if (isLocalPlayer && _scriptCondition._displayConditionOnUI)
        {
            InGameUI._current.Add_ConditionListEntry(_condition);
        }
    }

    void Remove_AppliedCondition(int _index)
    {
        ConditionData _condition = _appliedConditions[_index];
        _appliedConditions.RemoveAt(_index);

        if (_condition._conditionEffectObject)
        {
            Destroy(_condition._conditionEffectObject);
        }

        if (isLocalPlayer)
        {
            for (int i = InGameUI._current._conditionDataEntries.Count - 1; i >= 0; i--)
            {
                ConditionListDataEntry _entry = InGameUI._current._conditionDataEntries[i];
                if (_entry._conditionData != _condition) { continue; }

                InGameUI._current._conditionDataEntries.RemoveAt(i);
                Destroy(_entry.gameObject);
            }
        }

        _condition._scriptableCondition.End_ConditionEffect(this);
    }
}
