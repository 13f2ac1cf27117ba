/// <summary>
/// Animator layers of the player model: Visual (1) plays attacks and hurt clips, Action (2) the
/// sheathe and unsheathe clips.
/// </summary>
public enum VisualLayerIndex : int { Visual = 1, Action = 2 }
