/*
 * Chestpiece armour asset, adding to ScriptableArmor a choice of which shoulders show a pad, the
 * pad's mesh and texture, and three display flags.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "chestpiece_", menuName = "ScriptableObjects/Items/Chestpiece", order = 4)]
public class ScriptableChestpiece : ScriptableArmor
{
    public enum ShoulderPadDisplayType { None, Both, Left, Right }

    [Header("Chestpiece")]
    public ShoulderPadDisplayType _shoulderPadDisplayType = ShoulderPadDisplayType.None;
    public Mesh _shoulderpadMesh = null;
    public Texture _shoulderpadTexture = null;
    public bool _lockBoobs = false;
    public bool _textureArms = false;
    public bool _useRobeSkirt = false;
}
