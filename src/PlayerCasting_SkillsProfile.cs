using System;
using UnityEngine;

// Profile File Standards
[Serializable]
public class PlayerCasting_SkillsProfile
{
    /// <summary>
    /// Serializable so the skill list can be written to and read from the profile file.
    /// </summary>
    public SkillStruct[] _skillStructs;
}
