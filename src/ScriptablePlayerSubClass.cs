/*
 * Empty asset type whose instances serve as references, such as a quest's subclass requirement.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "baseClass_", menuName = "ScriptableObjects/Game Logic/Classes/Sub Class", order = 1)]
public class ScriptablePlayerSubClass : ScriptableObject
{
    
}
