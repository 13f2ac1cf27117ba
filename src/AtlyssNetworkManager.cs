using System.Collections;
using UnityEngine;
using Mirror;

/// <summary>
/// The game's network manager. The local client sends its character file as a
/// PlayerProfileDataMessage; the server makes the player from it, adds it for the connection and,
/// after a short load buffer, moves it to Active / In_Game.
/// </summary>
public class AtlyssNetworkManager : NetworkManager
{
    public static AtlyssNetworkManager _current;

    [Header("Network Objects")]
    public NetworkObjectLibrary _networkObjectLibrary = new NetworkObjectLibrary();

    [Header("Player Loading")]
    [SerializeField] private float _playerLoadBuffer = 0.5f;

    public override void Awake()
    {
        base.Awake();
        _current = this;
    }

    #region Server
    public override void OnStartServer()
    {
        base.OnStartServer();
        NetworkServer.RegisterHandler<PlayerProfileDataMessage>(OnServerReceiveProfileData);
    }

    [Server]
    private void OnServerReceiveProfileData(NetworkConnectionToClient conn, PlayerProfileDataMessage _msg)
    {
        GameObject _playerObject = Instantiate(playerPrefab);
        Player _player = _playerObject.GetComponent<Player>();

        // Synced values are set before the spawn, so they arrive as the initial state (no hooks).
        Apply_ProfileData(_player, _msg);
        NetworkServer.AddPlayerForConnection(conn, _playerObject);
        Apply_ProfileLists(_player, _msg);

        StartCoroutine(Init_PlayerActive(_player));
    }

    /// <summary>
    /// Gives the new player the message's synced values: name, currency, weapon mode, appearance,
    /// level, experience, points and attributes.
    /// </summary>
    [Server]
    private void Apply_ProfileData(Player _player, PlayerProfileDataMessage _msg)
    {
        PlayerStats _pStats = _player.GetComponent<PlayerStats>();
        PlayerInventory _pInventory = _player.GetComponent<PlayerInventory>();
        PlayerCombat _pCombat = _player.GetComponent<PlayerCombat>();
        PlayerVisual _pVisual = _player.GetComponent<PlayerVisual>();

        _player._nickname = _msg._nickName;
        _pInventory._currentCurrency = _msg._currency;
        _pCombat._isUsingAltWeapon = _msg._isAltWeaponEquipped;

        // Appearance
        _pVisual._playerAppearanceStruct = _msg._appearanceProfile.To_AppearanceStruct();

        // Stats
        PlayerStats_Profile _stats = _msg._statsProfile;
        _pStats._currentLevel = _stats._currentLevel;
        _pStats._currentExp = _stats._currentExp;
        _pStats._currentAttributePoints = _stats._currentAttributePoints;
        _pStats._currentSkillPoints = _stats._currentSkillPoints;
        // Saved attributes are kept; PlayerStats fills in any the file does not have.
        for (int i = 0; i < _stats._playerAttributes.Length; i++)
        {
            if (i < _pStats._playerAttributes.Count) { _pStats._playerAttributes[i] = _stats._playerAttributes[i]; }
            else { _pStats._playerAttributes.Add(_stats._playerAttributes[i]); }
        }
    }

    /// <summary>
    /// Stats, skills and inventory, once the player is spawned (isServer is set).
    /// </summary>
    [Server]
    private void Apply_ProfileLists(Player _player, PlayerProfileDataMessage _msg)
    {
        PlayerStats _pStats = _player.GetComponent<PlayerStats>();
        PlayerInventory _pInventory = _player.GetComponent<PlayerInventory>();
        PlayerCasting _pCasting = _player.GetComponent<PlayerCasting>();

        _pStats.Apply_StatCalculations();

        // Skills (library for the race, saved ranks kept, new skills at rank 1)
        _pCasting._playerCastProfile = _msg._skillsProfile;
        _pCasting.Server_InitSkills(_msg._appearanceProfile._setRaceTag, _pCasting._playerCastProfile._skillStructs);

        // Inventory (items flagged equipped are equipped by the inventory)
        // A gear slot left empty at creation is saved as an item without a name.
        foreach (ItemData _item in _msg._inventoryProfile)
        {
            if (string.IsNullOrEmpty(_item._itemName)) { continue; }

            _pInventory._syncInventory.Add(new ItemStruct
            {
                _itemName = _item._itemName,
                _quantity = _item._quantity,
                _maxQuantity = _item._maxQuantity,
                _isEquipped = _item._isEquipped,
                _isAltWeapon = _item._isAltWeapon,
                _attack = _item._attack,
                _defense = _item._defense,
                _magicAttack = _item._magicAttack,
                _rangedAttack = _item._rangedAttack
            });
        }
    }

    /// <summary>
    /// Once the buffer passes the player is Active and In_Game, which saves the profile and drops
    /// the load screen on its owner.
    /// </summary>
    private IEnumerator Init_PlayerActive(Player _player)
    {
        yield return new WaitForSeconds(_playerLoadBuffer);

        if (!_player) { yield break; }

        _player._currentPlayerCondition = PlayerCondition.Active;
        _player._currentGameCondition = GameCondition.In_Game;
    }
    #endregion

    #region Client
    public override void OnClientConnect()
    {
        if (!NetworkClient.ready) { NetworkClient.Ready(); }

        NetworkClient.Send(Build_ProfileDataMessage(ProfileDataManager._current._characterFile));
    }

    private PlayerProfileDataMessage Build_ProfileDataMessage(CharacterFile _file)
    {
        return new PlayerProfileDataMessage
        {
            _nickName = _file._nickName,
            _currency = _file._currency,
            _isAltWeaponEquipped = _file._isAltWeaponEquipped,
            _appearanceProfile = _file._appearanceProfile,
            _statsProfile = _file._statsProfile,
            _skillsProfile = _file._skillsProfile,
            _inventoryProfile = _file._inventoryProfile
        };
    }
    #endregion
}
