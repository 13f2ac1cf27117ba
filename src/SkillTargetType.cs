/// <summary>
/// Byte-backed target filters; TargetAll is 0 and the default.
/// </summary>
public enum SkillTargetType : byte { TargetAll, TargetEnemy, TargetFriendly }
