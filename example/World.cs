/*
 * Gathers references to what a scene builder produced: item, condition, skill and creep assets,
 * prefab templates kept under an inactive root, the main menu managers, and the field scene with
 * its networking, camera, HUD and interactable objects. The class has no methods or logic of its
 * own, and code reads its fields after they are set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// What the builder made: the assets, the prefab templates and the scene objects a test or the
/// program reaches for. The local player is Player._mainPlayer once the host has spawned it.
/// </summary>
public class World
{
    [Header("Assets")]
    public ScriptablePlayerRace _race;
    public ScriptableWeaponType _meleeType, _rangedType, _magicType;
    public ScriptableWeapon _sword, _bow, _staff;
    public ScriptableChestpiece _chestpiece;
    public ScriptableLeggings _leggings;
    public ScriptableHelm _helm;
    public ScriptableCape _cape;
    public ScriptableRing _ring;
    public ScriptableShield _shield;
    public ScriptableConsumable _potion;
    /// <summary>
    /// ItemObject shows any drop with a currency amount above 0 as
    /// GameManager._current._currencyItem, not as an item found by its name.
    /// </summary>
    public ScriptableItem _currencyItem;
    public ScriptableItem[] _items;
    public ScriptableCombatElement _element;
    public ScriptableLevelGainTable _gainTable;
    public ScriptableStatAttribute[] _attributes;
    public ScriptableStatusCondition _regen;
    public ScriptableCombatStatCondition _fortify;
    public ScriptableMovementCondition _slow;
    public ScriptableCondition[] _conditions;
    public ScriptableSkill _mendSkill, _hexSkill;
    public ScriptableCreep _creep, _jumperCreep;

    [Header("Prefab templates (under an inactive root)")]
    public GameObject _prefabRoot;
    public GameObject _playerPrefab, _raceModel, _creepPrefab, _itemObject, _floatingText,
        _hitEffect, _arrow, _bolt, _conditionIcon, _characterRow, _skillRow, _itemRow, _attributeRow;

    [Header("Main menu")]
    public ProfileDataManager _profiles;
    public MainMenuManager _mainMenu;
    public CharacterCreationManager _creation;
    public CharacterSelectManager _select;

    [Header("Field")]
    public Scene _fieldScene;
    public AtlyssNetworkManager _network;
    public Camera _camera;
    public InGameUI _hud;
    public TabMenu _tabMenu;
    public CreepSpawner _spawner;
    public ItemDropEntity _chest;
    public DungeonKey _dungeonKey;
    public BreakableObject _breakable;
    public Collider _platform;
    public Portal _portal;
}
