/*
 * Quest definition asset with name, description and repeat flag, then level, race, base class and
 * subclass requirements, then experience, currency and item rewards.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "quest_", menuName = "ScriptableObjects/Game Logic/Quest", order = 0)]
public class ScriptableQuest : ScriptableObject
{
    [Header("Scriptable Quest")]
    public string _questName = "new quest";
    [TextArea] public string _questDescription;
    public bool _isQuestRepeatable = false;

    [Header("Quest Requirements")]
    public int _questLevel = 1;
    public ScriptablePlayerRace _raceRequirement;
    public ScriptablePlayerBaseClass _baseClassRequirement;
    public ScriptablePlayerSubClass _subClassRequirement;

    [Header("Quest Rewards")]
    public int _questExperienceReward = 100;
    public int _questCurrencyReward = 50;
    public ScriptableItem[] _questItemRewards;
}
