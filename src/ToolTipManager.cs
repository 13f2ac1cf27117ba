/*
 * Holds one scene-wide instance that routes tooltip data to four tooltip components. The Apply
 * methods only store data or text; each tooltip's own Update then renders it. Disable_AllTooltips
 * hides all four, so all four references must be assigned.
 */
using UnityEngine;

public class ToolTipManager : MonoBehaviour
{
    public static ToolTipManager _current { get; private set; }

    [Header("Tooltip Management")]
    public TooltipElement _genericToolTip = null;
    public SkillToolTip _skillToolTip = null;
    public ItemToolTip _itemToolTip = null;
    public EquipToolTip _equipToolTip = null;

    /// <summary>
    /// The first instance to wake becomes _current. Any later instance destroys its whole
    /// GameObject, not just this component.
    /// </summary>
    private void Awake()
    {
        // ensures that we do not initiate more than one toolmanager during gameplay
        if (_current == null) _current = this;
        else Destroy(this.gameObject);
    }

    public void Disable_AllTooltips()
    {
        _genericToolTip.Disable_ToolTip();
        _skillToolTip.Disable_ToolTip();
        _itemToolTip.Disable_ToolTip();
        _equipToolTip.Disable_ToolTip();
    }

    /// <summary>
    /// A null message becomes an empty string, so the text is never null.
    /// </summary>
    public void Apply_GenericToolTip(string _message)
    {
        _genericToolTip._toolTipDescription.text = _message ?? ""; // if _message is null, apply default empty string
    }

    public void Apply_SkillDataToolTip(ScriptableSkill _scriptSkill)
    {
        _skillToolTip._scriptSkill = _scriptSkill;
    }

    public void Apply_ItemDataToolTip(ScriptableItem _scriptItem)
    {
        _itemToolTip._scriptItem = _scriptItem;
    }

    public void Apply_EquipDataToolTip(ScriptableEquipment _scriptEquip)
    {
        _equipToolTip._scriptEquip = _scriptEquip;
    }
}
