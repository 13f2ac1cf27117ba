/// <summary>
/// Byte-backed sheath state; Sheathed is 0 and the default value.
/// </summary>
public enum WeaponSheathCondition : byte { Sheathed, Unsheathed }
