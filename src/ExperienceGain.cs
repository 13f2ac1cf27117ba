using System;

/// <summary>
/// One row of the level gain table: creep levels floor..ceiling (inclusive) give this percentage.
/// </summary>
[Serializable]
public struct ExperienceGain
{
    public int _levelRange_floor;
    public int _levelRange_ceiling;
    public float _experienceGainPercentage;
}
