/// <summary>
/// Byte-backed skill input styles; Standard is 0 and the default.
/// </summary>
public enum SkillControlType : byte { Standard, Channel, Holdkey }
