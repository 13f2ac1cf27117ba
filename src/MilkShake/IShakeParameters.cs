/*
 * Settings a MilkShake shake exposes, all readable and writable: its type, strength, roughness,
 * fade-in, fade-out, and position and rotation influence vectors.
 */
namespace MilkShake
{
    public interface IShakeParameters
    {
        ShakeType ShakeType { get; set; }
        float Strength { get; set; }
        float Roughness { get; set; }
        float FadeIn { get; set; }
        float FadeOut { get; set; }
        UnityEngine.Vector3 PositionInfluence { get; set; }
        UnityEngine.Vector3 RotationInfluence { get; set; }
    }
}
