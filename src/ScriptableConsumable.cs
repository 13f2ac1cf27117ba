/*
 * An item asset with no fields beyond ScriptableItem, made from Items/Consumable.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "consumable_", menuName = "ScriptableObjects/Items/Consumable", order = 8)]
public class ScriptableConsumable : ScriptableItem
{
}
