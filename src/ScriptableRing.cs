/*
 * Ring armour asset with nothing beyond ScriptableArmor, made from Items/Ring.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ring_", menuName = "ScriptableObjects/Items/Ring", order = 7)]
public class ScriptableRing : ScriptableArmor
{
}
