/// <summary>
/// Byte-backed damage weights ordered Light (0), Medium (1), Heavy (2).
/// </summary>
public enum DamageWeight : byte { Light, Medium, Heavy }
