/*
 * A named class asset that ScriptableEquipment can require through its base class requirement.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "baseClass_", menuName = "ScriptableObjects/Game Logic/Player Base Class", order = 1)]
public class ScriptablePlayerBaseClass : ScriptableObject
{
    public string _baseClassName = "new class";
}
