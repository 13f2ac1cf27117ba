using UnityEngine;
using UnityEngine.SceneManagement;
using Mirror;
using TMPro;

/// <summary>
/// Scene-held game services: the asset lists with their lookups by name, floating texts and item
/// objects in the world.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager _current;

    // Negative, so gravity vectors built from it point down.
    public static float _globalGravity = -9.81f;

    [Header("Game Logic")]
    public StatLogics _statLogics = null;

    [Header("Asset Lists")]
    public ScriptableItem[] _scriptableItems = new ScriptableItem[0];
    public ScriptableCondition[] _scriptableConditions = new ScriptableCondition[0];
    public ScriptableSkill[] _scriptableSkills = new ScriptableSkill[0];
    public ScriptableCreep[] _scriptableCreeps = new ScriptableCreep[0];
    public ScriptablePlayerRace[] _scriptableRaces = new ScriptablePlayerRace[0];
    public ScriptableCombatElement[] _scriptableCombatElements = new ScriptableCombatElement[0];

    [Header("Item Objects")]
    [Tooltip("The item a currency drop shows as (item objects need a found item to be picked up).")]
    public ScriptableItem _currencyItem = null;

    [Header("Floating Text")]
    [SerializeField] private GameObject _floatingTextPrefab = null;
    [SerializeField] private float _floatingTextLifetime = 1.65f;

    void Awake()
    {
        _current = this;
    }

    #region Locate Assets
    public ScriptableItem LocateItem(string _name)
    {
        foreach (ScriptableItem _i in _scriptableItems) { if (_i && _i._itemName == _name) { return _i; } }
        return null;
    }

    public ScriptableCondition LocateCondition(string _name)
    {
        foreach (ScriptableCondition _c in _scriptableConditions) { if (_c && _c._conditionName == _name) { return _c; } }
        return null;
    }

    public ScriptableSkill LocateSkill(string _name)
    {
        foreach (ScriptableSkill _s in _scriptableSkills) { if (_s && _s._skillName == _name) { return _s; } }
        return null;
    }

    public ScriptableCreep LocateCreep(string _name)
    {
        foreach (ScriptableCreep _c in _scriptableCreeps) { if (_c && _c._creepName == _name) { return _c; } }
        return null;
    }

    public ScriptablePlayerRace LocateRace(string _raceTag)
    {
        foreach (ScriptablePlayerRace _r in _scriptableRaces) { if (_r && _r._raceName == _raceTag) { return _r; } }
        return null;
    }

    public ScriptableCombatElement LocateCombatElement(string _name)
    {
        foreach (ScriptableCombatElement _e in _scriptableCombatElements) { if (_e && _e._elementName == _name) { return _e; } }
        return null;
    }
    #endregion

    /// <summary>
    /// Shows a floating text at the entity that then follows it. The gradient comes from the
    /// text's colour: damage, damage taken, and experience/heal; a miss keeps the plain colour.
    /// </summary>
    public void Spawn_FloatingText(string _text, NetworkIdentity _netID, FloatTextColor _color, float _size)
    {
        GameObject _obj = Instantiate(_floatingTextPrefab);
        SceneManager.MoveGameObjectToScene(_obj, _netID.gameObject.scene);
        _obj.transform.position = _netID.transform.position + Vector3.up * 0.85f;
        _obj.SetActive(true);

        FloatingValue _value = _obj.GetComponent<FloatingValue>();
        _value._setFollowObject = _netID.transform;

        TMP_ColorGradient _gradient = null;
        switch (_color)
        {
            case FloatTextColor.Damage: _gradient = _value._floatGradients[0]; break;
            case FloatTextColor.PlayerTakeDamage: _gradient = _value._floatGradients[1]; break;
            case FloatTextColor.Exp:
            case FloatTextColor.Heal: _gradient = _value._floatGradients[2]; break;
        }

        TMP_Text _tmp = _obj.GetComponentInChildren<TMP_Text>(true);
        _tmp.text = _text;
        _tmp.fontSize = _size;
        _tmp.colorGradientPreset = _gradient;

        Destroy(_obj, _floatingTextLifetime);
    }

    /// <summary>
    /// Makes an item object (or a currency drop when _currency is above 0) at the position, in the
    /// given scene, tagged for one player when _tagID is set, and spawns it on the server.
    /// </summary>
    [Server]
    public void SpawnItemObject(ItemStruct _item, NetworkIdentity _tagID, Vector3 _position, int _currency, Scene _scene)
    {
        if (!NetworkServer.active) { return; }

        GameObject _obj = Instantiate(AtlyssNetworkManager._current._networkObjectLibrary._itemObject);
        SceneManager.MoveGameObjectToScene(_obj, _scene);
        _obj.transform.position = _position;
        _obj.SetActive(true);

        ItemObject _itemObj = _obj.GetComponent<ItemObject>();
        _itemObj._taggedID = _tagID;
        _itemObj._currencyDropAmount = _currency;
        _itemObj._itemName = _item._itemName;
        // An item object always holds at least one of its item.
        _itemObj._itemQuantity = Mathf.Max(1, _item._quantity);
        _itemObj._itemMaxQuantity = Mathf.Max(1, _item._maxQuantity);
        _itemObj._attackStat = _item._attack;
        _itemObj._defenseStat = _item._defense;
        _itemObj._magicAttackStat = _item._magicAttack;
        _itemObj._rangedAttackStat = _item._rangedAttack;

        NetworkServer.Spawn(_obj);
    }
}
