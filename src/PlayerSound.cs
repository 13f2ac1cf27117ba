/*
 * Holds the player's audio sources and clips as inspector-set fields with no logic of its own;
 * other components read them to choose which source plays which clip.
 */
using UnityEngine;

/// <summary>
/// The player's audio sources and clips; other player components pick the source and clip to play.
/// </summary>
public class PlayerSound : MonoBehaviour
{
    [Header("Audio Sources")]
    public AudioSource _aSrcGeneral = null;
    public AudioSource _aSrcFootstep = null;
    public AudioSource _aSrcInteractBlip = null;
    public AudioSource _aSrcItemPickup = null;
    public AudioSource _aSrcPlayerUI = null;

    [Header("General Sounds")]
    public AudioClip _airAttackInitSound = null;
    public AudioClip[] _generalSounds = new AudioClip[0];
    public AudioClip _weaponQuickSwitchSfx = null;

    [Header("Footsteps")]
    [Tooltip("Indexed by GroundMaterial.")]
    public AudioClip[] _footstepSounds = new AudioClip[0];

    [Header("Portal")]
    public AudioClip _portalInteract = null;
    public float _portalInteract_volume = 0.65f;

    [Header("Water")]
    public AudioClip _waterEnter = null;
    public AudioClip _waterExit = null;
    public AudioClip _waterWalkStep = null;
}
