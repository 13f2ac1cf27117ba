/// <summary>
/// Byte-backed session modes; Singleplayer is 0 and the default.
/// </summary>
public enum NetworkInitCondition : byte { Singleplayer, Host_Multiplayer, Join_Multiplayer }
