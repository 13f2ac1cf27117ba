/// <summary>
/// Byte-backed damage categories; Melee is 0 and the default value.
/// </summary>
public enum DamageType : byte { Melee, Ranged, Magic  }
