/*
 * Helm armour asset, adding one index to what ScriptableArmor already holds.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "helm_", menuName = "ScriptableObjects/Items/Helm", order = 3)]
public class ScriptableHelm : ScriptableArmor
{
    [Header("Helm")]
    [Tooltip("Index into the race model's helm display array.")]
    public int _helmIndex = 0;
}
