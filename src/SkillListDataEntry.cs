/*
 * Displays one skill row and forwards rank-up clicks to the player's casting component. Each frame
 * it copies the library index from _skillStruct into _dataID and shows the icon, name and rank. A
 * rank of 0 or below shows as Unlearned. The rank-up button is enabled only while the player has
 * skill points.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class SkillListDataEntry : ListDataEntry
{
    [Header("Skill List Data Entry")]
    [SerializeField] private Image _backGroundCell   = null;
    [SerializeField] private Image _skillIcon        = null;

    [SerializeField] private Text _skillNameText     = null;
    [SerializeField] private Text _skillRankText     = null;

    [SerializeField] private Button _skillRankUpButton   = null;

    public ScriptableSkill _scriptSkill = null;
    public SkillStruct _skillStruct;

    void Update() => Handle_SkillData();

    private void Handle_SkillData()
    {
        if (!Player._mainPlayer) { return; }
        if (!_scriptSkill) { return; }

        PlayerStats pStats = Player._mainPlayer.GetComponent<PlayerStats>();

        _dataID = _skillStruct._skillLibraryIndex;
        _skillIcon.sprite = _scriptSkill._skillIcon;
        _skillNameText.text = _scriptSkill._skillName;

        if (_skillStruct._rank > 0)
        {
            _skillRankText.text = $"Rank {_skillStruct._rank}";
        }
        else
        { 
            _skillRankText.text = $"Unlearned";
        }

        _skillRankUpButton.interactable = pStats._currentSkillPoints > 0;
    }
    public void Init_UpgradeSkillRank()
    {
        PlayerStats playerStats = Player._mainPlayer.GetComponent<PlayerStats>();
        PlayerCasting playerCast = Player._mainPlayer.GetComponent<PlayerCasting>();

        // Repeats the button's skill-point rule. The command receives the library index copied in
        // Handle_SkillData, so before the first Update it uses whatever _dataID already held.
        if (playerStats._currentSkillPoints <= 0) {  return; }
        playerCast.Cmd_UpgradeSkillRank(_dataID);
    }
}
