/*
 * Serializable snapshot of a player's level, experience, points and attribute values, kept inside
 * a character file.
 */
using System;
using UnityEngine;

// Profile File Standards
[Serializable]
public class PlayerStats_Profile
{
    public int _currentLevel = 1;
    public int _currentExp = 0;
    public int _currentAttributePoints = 0;
    public int _currentSkillPoints = 0;
    public AttributeStruct[] _playerAttributes = new AttributeStruct[0];
}
