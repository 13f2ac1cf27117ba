/// <summary>
/// Byte-backed versus mode; Pve is 0, so unset fields read Pve.
/// </summary>
public enum VersusCondition : byte { Pve, Pvp }
