/// <summary>
/// Byte-backed strength levels ordered Weak (0), Normal (1), Strong (2).
/// </summary>
public enum Damage_Strength : byte { Weak, Normal, Strong }
