/*
 * Shield asset that is equipment but not armour, as it derives from ScriptableEquipment directly.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "shield_", menuName = "ScriptableObjects/Items/Shield", order = 2)]
public class ScriptableShield : ScriptableEquipment
{
}
