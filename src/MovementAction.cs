/// <summary>
/// Seven byte-backed movement states; Idle is 0 and the default.
/// </summary>
public enum MovementAction : byte { Idle, Moving, Jumping, Dashing, JumpDashing, Falling, Climbing }
