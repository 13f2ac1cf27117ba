/// <summary>
/// Byte-backed player activity states; Idle is 0 and the default.
/// </summary>
public enum PlayerAction : byte { Idle, Attacking, Casting, Interacting }
