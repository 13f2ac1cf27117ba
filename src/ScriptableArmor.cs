using UnityEngine;

/// <summary>
/// Armour is shown on the race model with its texture, tinted by the colour adjust values.
/// </summary>
public class ScriptableArmor : ScriptableEquipment
{
    [Header("Armor Display")]
    public Texture _armorTexture = null;
    public ColorAdjustShader_Profile _colorAdjustParams = new ColorAdjustShader_Profile
    {
        _hue = 0,
        _saturation = 1,
        _brightness = 0,
        _contrast = 1
    };

    public ScriptableArmor()
    {
        _isArmor = true;
    }
}
