/// <summary>
/// Byte-backed weight state; None is 0, so unset fields read None.
/// </summary>
public enum WeightCondition : byte { None, Encumbered }
