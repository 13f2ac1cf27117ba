/// <summary>
/// Byte-backed hostility flag with two values; default zero means Neutral.
/// </summary>
public enum CreepHostilityCondition : byte { Neutral, Hostile }
