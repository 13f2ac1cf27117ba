/// <summary>
/// Byte-backed mouth states; Closed is 0 and the default value.
/// </summary>
public enum MouthCondition : byte { Closed, Open, Hurt, Happy, Pissed }
