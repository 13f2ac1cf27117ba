/*
 * Editor-created asset describing one playable race: display text and icon, racial freelancer
 * skills, model, default names, skin and face texture groups, voice clips, starting gear, material
 * slot indices and footstep pitch. It only stores data for other code to read.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "playerRace_", menuName = "ScriptableObjects/Game Logic/Playable Race", order = 0)]
public class ScriptablePlayerRace : ScriptableObject
{
    [Header("Scriptable Player Race")]
    public string _raceName;
    public Sprite _raceIcon;
    [TextArea(7, 10)]
    public string _raceDescription;

    [Header("Racial Freelancer Skills")]
    public ScriptableSkill[] _racialFreelancerSkills;

    [Header("Race Params")]
    public GameObject _raceModel;
    public string[] _raceDefaultNames;

    [Header("Skin Textures")]
    public SkinTextureGroup[] _skinTextureGroups;

    [Header("Face Textures")]
    public EyeTextureGroup[] _eyeTextures;
    public MouthTextureGroup[] _mouthTextures;
    public AudioClip[] _chatVoiceClips;

    [Header("Beginning Equipment")]
    public ScriptableItem[] _startingItems = new ScriptableItem[0];
    public ScriptableWeapon[] _startingWeapons = new ScriptableWeapon[0];
    public ScriptableChestpiece[] _startingChestpieces = new ScriptableChestpiece[0];
    public ScriptableLeggings[] _startingLeggings = new ScriptableLeggings[0];

    [Header("Material Index")]
    public int _headMaterialIndex = 0;
    public int _bodyMaterialIndex = 0;
    public int _upperLegMaterialIndex = 0;
    public int _lowerLegMaterialIndex = 0;

    [Header("Audio")]
    [Range(-3f, 3f)] public float _footstepPitch = 1f;
}
