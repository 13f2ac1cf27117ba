/*
 * Fills a skill tooltip from the ScriptableSkill assigned to _scriptSkill. It rebuilds the text on
 * every frame, after the base class has moved the tooltip to the cursor. ToolTipManager sets the
 * skill. While no skill is set, the tooltip disables itself each frame. Disable_ToolTip also
 * clears the skill, so once the tooltip is hidden it stays hidden until a new skill is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillToolTip : TooltipElement
{
    [Header("Skill ToolTip")]
    public ScriptableSkill _scriptSkill = null;
    [SerializeField] private Text _manaCost = null;
    [SerializeField] private Text _castTime = null;
    [SerializeField] private Text _cooldownTime = null;
    [SerializeField] private Text _skillType = null;
    [SerializeField] private Text _skillConditionsListing = null;

    public override void Update()
    {
        base.Update();
        // The base Update runs first so the position follows the mouse before the text is
        // refreshed.
        Apply_SkillStats();
    }

    public override void Disable_ToolTip()
    {
        base.Disable_ToolTip();
        _scriptSkill = null;
    }

    public void Apply_SkillStats()
    {
        // With no skill, Disable_ToolTip runs again on every frame until one is assigned.
        if (!_scriptSkill) Disable_ToolTip();
        else
        {
            // The description is cleared and hidden first because the lines below add to it with
            // +=. Without this reset, the text would grow every frame.
            _toolTipDescription.text = "";
            _toolTipDescription.gameObject.SetActive(false);

            _toolTipName.text = _scriptSkill._skillName;
            _toolTipSubName.text = "Rank -";

            _toolTipIcon.sprite = _scriptSkill._skillIcon;
            _manaCost.text = string.Format("{0} Mana", _scriptSkill._manaCost);
            _castTime.text = string.Format("{0} sec cast", _scriptSkill._castTime);
            _cooldownTime.text = string.Format("{0} sec cooldown", _scriptSkill._coolDown);
            _skillType.text = string.Format("{0} cast", _scriptSkill._skillControlType);

            // The skill-type and requires-target prefixes appear only when the skill has a
            // description. With an empty description, the description area stays hidden.
            if (!string.IsNullOrEmpty(_scriptSkill._skillDescription))
            {
                _toolTipDescription.gameObject.SetActive(true);
                _toolTipDescription.text += string.Format("{0} skill. ", _scriptSkill._skillType);
                if (_scriptSkill._requireTarget) _toolTipDescription.text += "Requires a target to cast. ";
                _toolTipDescription.text += _scriptSkill._skillDescription;
            }
            
            // Each condition becomes one line: its name in parentheses, then its description, then
            // optional notes. A duration or repeat rate of 0 is left out.
            if (_scriptSkill._conditionOutputs.Length >= 1)
            {
                _skillConditionsListing.gameObject.SetActive(true);
                _skillConditionsListing.text = "Applied Skill Conditions: \n";
                for (int i = 0; i < _scriptSkill._conditionOutputs.Length; i++)
                {
                    _skillConditionsListing.text += "(" + _scriptSkill._conditionOutputs[i]._conditionName + ") " +
                        _scriptSkill._conditionOutputs[i]._conditionDescription;

                    if (_scriptSkill._conditionOutputs[i]._duration > 0) _skillConditionsListing.text += string.Format(" Lasts for {0} sec.", _scriptSkill._conditionOutputs[i]._duration);
                    if (_scriptSkill._conditionOutputs[i]._repeatRate > 0) _skillConditionsListing.text += string.Format(" Repeats effect every {0} sec.", _scriptSkill._conditionOutputs[i]._repeatRate);
                    if (_scriptSkill._conditionOutputs[i]._isPermanent) _skillConditionsListing.text += " Permanent.";
                    if (_scriptSkill._conditionOutputs[i]._isStackable) _skillConditionsListing.text += " Stackable.";
                    if (_scriptSkill._conditionOutputs[i]._isRefreshable) _skillConditionsListing.text += " Refreshes when re-applied.";
                    // Newlines go only between entries. For example, two conditions produce
                    // exactly one "\n", with nothing after the last line.
                    if (i < _scriptSkill._conditionOutputs.Length - 1) _skillConditionsListing.text += "\n";
                }
            }
            else _skillConditionsListing.gameObject.SetActive(false);
        }
    }
}
