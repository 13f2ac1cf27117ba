/*
 * Leggings armour asset, adding two texture flags to what ScriptableArmor holds.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "leggings_", menuName = "ScriptableObjects/Items/Leggings", order = 5)]
public class ScriptableLeggings : ScriptableArmor
{
    [Header("Leggings")]
    public bool _textureFeet = false;
    public bool _textureUpperLegOnly = false;
}
