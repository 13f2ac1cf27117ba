/*
 * Holds a character's saved appearance: race tag, part indices, body shape weights, voice pitch,
 * hues and skin colour values. To_AppearanceStruct copies these into the synced struct, which
 * AtlyssNetworkManager.Apply_ProfileData gives to the new player's visual component before it is
 * spawned.
 */
using System;
using UnityEngine;

// Profile File Standards
/// <summary>
/// A class, so the character creation screen can write through a local reference to it.
/// </summary>
[Serializable]
public class PlayerAppearance_Profile
{
    public string _setRaceTag;
    public int _setEar;
    public int _setHairStyle;
    public int _setMisc;
    public int _setEye;
    public int _setMouth;
    public int _setTail;
    public int _setTexture;

    /// <summary>
    /// A new profile starts with head width, height, width and voice pitch at 1 and every other
    /// weight at 0.
    /// </summary>
    public float _headWidth = 1f;
    public float _muzzleWeight;
    public float _heightWeight = 1f;
    public float _widthWeight = 1f;
    public float _torsoWeight;
    public float _armWeight;
    public float _bellyWeight;
    public float _boobWeight;
    public float _bottomWeight;
    public float _voicePitch = 1f;

    public float _hairStyleHue;
    public float _miscHue;
    public bool _displayBoobs;
    /// <summary>
    /// This is a struct field, so all four values start at 0. Each value is copied into its own
    /// _bodyColor field of the synced struct.
    /// </summary>
    public ColorAdjustShader_Profile _setSkinColorProfile = new ColorAdjustShader_Profile();

    /// <summary>
    /// The synced form the player's visual component reads.
    /// </summary>
    public PlayerAppearanceStruct To_AppearanceStruct()
    {
        // The fields are read only when this is called, so later edits to the profile reach the
        // synced form only through another call.
        return new PlayerAppearanceStruct
        {
            _setRaceTag = _setRaceTag,
            _eyeID = _setEye,
            _mouthID = _setMouth,
            _hairStyleID = _setHairStyle,
            _earID = _setEar,
            _tailID = _setTail,
            _miscID = _setMisc,
            _displayBoobs = _displayBoobs,
            _voicePitch = _voicePitch,
            _headWidth = _headWidth,
            _muzzleWeight = _muzzleWeight,
            _heightWeight = _heightWeight,
            _widthWeight = _widthWeight,
            _torsoWeight = _torsoWeight,
            _armWeight = _armWeight,
            _boobWeight = _boobWeight,
            _bellyWeight = _bellyWeight,
            _bottomWeight = _bottomWeight,
            _textureID = _setTexture,
            _bodyColorHue = _setSkinColorProfile._hue,
            _bodyColorBrightness = _setSkinColorProfile._brightness,
            _bodyColorContrast = _setSkinColorProfile._contrast,
            _bodyColorSaturation = _setSkinColorProfile._saturation,
            _hairStyleHue = _hairStyleHue,
            _miscHue = _miscHue
        };
    }
}
