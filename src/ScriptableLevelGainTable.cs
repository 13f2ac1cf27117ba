using UnityEngine;

/// <summary>
/// Experience a creep gives, as a percentage of its level's experience requirement, by level range.
/// </summary>
[CreateAssetMenu(fileName = "levelGainTable_", menuName = "ScriptableObjects/Game Logic/Level Gain Table", order = 4)]
public class ScriptableLevelGainTable : ScriptableObject
{
    public ExperienceGain[] _expGains = new ExperienceGain[0];
}
