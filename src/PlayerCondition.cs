/// <summary>
/// Byte-backed player states; Connecting is 0, so a new field reads Connecting.
/// </summary>
public enum PlayerCondition : byte { Connecting, Spawning, Active, Dead }
