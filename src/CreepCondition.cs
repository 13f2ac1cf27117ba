/// <summary>
/// Byte-backed creep states; a fresh field defaults to Idle, value 0.
/// </summary>
public enum CreepCondition : byte { Idle, Aggro, Dead, Respawning }
