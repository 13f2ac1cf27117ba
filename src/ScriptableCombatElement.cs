using UnityEngine;

/// <summary>
/// Hit effects are pooled under "_hitEffect_" + _elementName; the clips play by damage weight.
/// </summary>
[CreateAssetMenu(fileName = "combatElement_", menuName = "ScriptableObjects/Game Logic/Combat Element", order = 2)]
public class ScriptableCombatElement : ScriptableObject
{
    public string _elementName = "Normal";

    [Header("Hit Sounds")]
    public AudioClip _lightHitSfx = null;
    public AudioClip _mediumHitSfx = null;
    public AudioClip _heavyHitSfx = null;
}
