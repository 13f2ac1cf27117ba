/*
 * Serializable player appearance: a race tag, integer IDs choosing eyes, mouth, hair style, ears,
 * tail and misc part, plus a display flag and voice pitch.
 */
using System;

[Serializable]
public struct PlayerAppearanceStruct
{
    public string _setRaceTag;
    public int _eyeID;
    public int _mouthID;
    public int _hairStyleID;
    public int _earID;
    public int _tailID;
    public int _miscID;
    public bool _displayBoobs;
    public float _voicePitch;

    /// <summary>
    /// Float shape weights per body region, a texture ID, body color adjustments, then separate
    /// hair style and misc hues.
    /// </summary>
    public float _headWidth;
    public float _muzzleWeight;
    public float _heightWeight;
    public float _widthWeight;
    public float _torsoWeight;
    public float _armWeight;
    public float _boobWeight;
    public float _bellyWeight;
    public float _bottomWeight;
    public int _textureID;
    public float _bodyColorHue;
    public float _bodyColorBrightness;
    public float _bodyColorContrast;
    public float _bodyColorSaturation;

    public float _hairStyleHue;
    public float _miscHue;
}
