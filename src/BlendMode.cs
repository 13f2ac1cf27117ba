/// <summary>
/// Byte-backed blend choices; an unset field holds 0, which is Multiply.
/// </summary>
public enum BlendMode : byte { Multiply, Overlay, Screen }
