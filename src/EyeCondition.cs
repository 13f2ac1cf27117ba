/// <summary>
/// Nine byte-backed eye states; Center is 0 and the default.
/// </summary>
public enum EyeCondition : byte { Center, Up, Down, Left, Right, Hurt, Happy, Pissed, Closed }
