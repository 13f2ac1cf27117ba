/// <summary>
/// Byte-backed weapon combat styles; Melee is 0, matching DamageType's ordering.
/// </summary>
public enum WeaponCombatType : byte { Melee, Ranged, Magic }
