using System;
using UnityEngine;

/// <summary>
/// One save slot. An empty slot keeps its default data until a character is created in it.
/// </summary>
[Serializable]
public class CharacterFile
{
    public bool _isEmptySlot = true;
    public string _nickName = string.Empty;
    public int _currency = 0;
    public bool _isAltWeaponEquipped = false;

    public PlayerStats_Profile _statsProfile = new PlayerStats_Profile();
    public PlayerAppearance_Profile _appearanceProfile = new PlayerAppearance_Profile();
    public PlayerCasting_SkillsProfile _skillsProfile = new PlayerCasting_SkillsProfile();
    public ItemData[] _inventoryProfile = new ItemData[0];
}
