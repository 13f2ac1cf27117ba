/*
 * An armour asset with no fields beyond ScriptableArmor, made from Items/Cape.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "cape_", menuName = "ScriptableObjects/Items/Cape", order = 6)]
public class ScriptableCape : ScriptableArmor
{
}
