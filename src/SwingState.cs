/// <summary>
/// Three byte-backed swing steps; Swing_One is 0 and the default.
/// </summary>
public enum SwingState : byte { Swing_One, Swing_Two, Swing_Three }
