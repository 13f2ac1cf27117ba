/*
 * Mirror message carrying a player's nickname, currency, alt-weapon flag, appearance, stats and
 * skills profiles, and an ItemData inventory array.
 */
using Mirror;

public struct PlayerProfileDataMessage : NetworkMessage
{
    public string _nickName;
    public int _currency;
    public bool _isAltWeaponEquipped;
    public PlayerAppearance_Profile _appearanceProfile;
    public PlayerStats_Profile _statsProfile;
    public PlayerCasting_SkillsProfile _skillsProfile;
    public ItemData[] _inventoryProfile;
}
