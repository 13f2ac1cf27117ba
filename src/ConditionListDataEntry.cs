/*
 * Displays one active condition's icon and remaining duration, refreshed every frame from the
 * assigned ConditionData. Nothing updates until a scriptable condition is set, and the icon is
 * hidden when the condition has no sprite.
 */
using UnityEngine.UI;
using UnityEngine;

public class ConditionListDataEntry : MonoBehaviour
{
    [Header("Condition Cell ListData")]
    public ConditionData _conditionData;
    [SerializeField] private Image _conditionIcon = null;
    [SerializeField] private Text _conditionDurationCounter = null;

    void Update() => Handle_ConditionData();

    private void Handle_ConditionData()
    {
        if(_conditionData._scriptableCondition == false) { return; }

        if(_conditionData._scriptableCondition._conditionIcon)
        {
            _conditionIcon.enabled = true;
        }
        else
        {
            _conditionIcon.enabled = false;
        }

        if (_conditionData._scriptableCondition._conditionIcon)
        {
            _conditionIcon.sprite = _conditionData._scriptableCondition._conditionIcon;
        }   

        if(_conditionData._scriptableCondition._isPermanent)
        {
            _conditionDurationCounter.enabled = false;
        }
        else
        {
            _conditionDurationCounter.enabled = true;
            // The duration is rounded to the nearest whole number for display, so 2.6 shows as 3;
            // permanent conditions hide the counter instead.
            int _roundedDuration = Mathf.RoundToInt(_conditionData._currentDuration);
            _conditionDurationCounter.text = $"{_roundedDuration}";
        }
    }
}
