using System;

/// <summary>
/// Values for the colour adjust shaders (hue, saturation, brightness, contrast).
/// </summary>
[Serializable]
public struct ColorAdjustShader_Profile
{
    public float _hue;
    public float _saturation;
    public float _brightness;
    public float _contrast;
}
