/// <summary>
/// Byte-backed skill categories; Offensive is 0 and the default value.
/// </summary>
public enum SkillType : byte { Offensive, Utility, Support }
