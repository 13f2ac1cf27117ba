/// <summary>
/// Byte-backed game phases, from Loading_Game (0) to Finished_Game (2).
/// </summary>
public enum GameCondition : byte { Loading_Game, In_Game, Finished_Game }
