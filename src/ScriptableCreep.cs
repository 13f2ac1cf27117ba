using UnityEngine;

//	This is the creep behavior system, designed to make creeps & bosses have diverse behaviors.
[System.Serializable]
public class GeneralCreepAudio
{
    /// <summary>
    /// Shared sound set for a creep, looked up from its creep definition.
    /// </summary>
    public AudioClip _aggroSfx;
    /// <summary>
    /// Arrays start with one empty slot so the inspector shows an entry to fill.
    /// </summary>
    public AudioClip[] _idleSfx = new AudioClip[1];
    public AudioClip _painSfx;
    public AudioClip _deathSfx;
    public AudioClip[] _attackSfx = new AudioClip[1];
}


/// <summary>
/// Data asset that defines one creep type; spawners pick from arrays of these.
/// </summary>
[CreateAssetMenu(fileName = "creep_", menuName = "ScriptableObjects/Entity/Creep", order = 1)]
public class ScriptableCreep : ScriptableObject
{
    //Creep Base
    [Header("Creep Info")]
    public string _creepName;
    public GeneralCreepAudio _generalCreepAudio;
    [Space]
    //Item Stats & Attributes
    public float _attackMultiplier; //Increases creep's damage, common with all stats.
    public float _defenseMultiplier; //Increases creep's defense, common with all stats.
    public float _evasionChanceMultiplier; //The chance for the creep to evade an attack.
    public float _critChanceMultiplier; //Increases the chance for the creep to crit on attack.
    //Instantiated Data
    [Header("Creep Object")]
    public GameObject _creepObject;
    public CreepHostilityCondition _creepHostilityCondition = CreepHostilityCondition.Hostile;
    //Stats & Attributes
    [Header("Creep Stats")]
    public int _creepLevel = 1;
    public float _experienceMultiplier = 1f;
    public float _healthMultiplier = 1.15f;
    public float _manaMultiplier = 1.02f;

    [Header("Combat")]
    public ScriptableCombatElement _combatElement = null;
    /// <summary>
    /// A Range of 0 to 256 lets this go past 100, so it is not strictly a percentage.
    /// </summary>
    [Range(0, 256)] public int _basePainStateChance = 20;
    public bool _immuneToKnockback = false;

    [Header("Movement")]
    public float _movementSpeed = 3f;
    public float _jumpForce = 20f;
    [Space]
    public float _wanderingRadius = 45.5f;
    public float _wanderResetFloor = 2.5f;
    public float _wanderResetCeiling = 12.85f;
    public bool _wanderingCreep = true;

    public float _creepVisualScale = 1f;
    public float _creepHurtCloudScale = 1f;

    [Header("UI")]
    public bool _showHealthBar = true;
    public float _healthBarYPosition = 2.5f;
    public Vector3 _healthBarSize = Vector3.one;

    [Header("Item Drops")]
    public int _medianCurrencyDrop = 0;
    [Tooltip("The randomized range for the median Currency Drop.")]
    [Range(0, 35)] public int _currencyDropRange = 7;

    [Space]
    public ItemDrop[] _itemDrops = new ItemDrop[1];
}
