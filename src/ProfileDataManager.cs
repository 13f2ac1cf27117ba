/*
 * Loads one JSON character file per slot from Unity's persistent data path on Awake and keeps the
 * selected one in _characterFile. Set_FileIndex rereads a slot from disk and selects it.
 * Save_ProfileData first copies the main player's level, points, attributes, skills, inventory and
 * currency into that file when a main player exists, then writes it back to the same slot's path.
 */
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Keeps one character file a slot as JSON under the persistent data path. _characterFile is the
/// file the menus and the network manager work with.
/// </summary>
public class ProfileDataManager : MonoBehaviour
{
    public static ProfileDataManager _current;

    /// <summary>
    /// IncludeFields is needed because the profile types keep their data in public fields, which
    /// System.Text.Json skips by default.
    /// </summary>
    private static readonly JsonSerializerOptions _jsonOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

    [Header("Profile Data")]
    [SerializeField] private int _characterSlots = 5;
    public int _selectedFileIndex = 0;
    public CharacterFile _characterFile = new CharacterFile();
    public CharacterFile[] _characterFiles = new CharacterFile[0];

    private void Awake()
    {
        _current = this;

        _characterFiles = new CharacterFile[_characterSlots];
        for (int i = 0; i < _characterSlots; i++)
        {
            _characterFiles[i] = Load_CharacterFile(i);
        }
        // _selectedFileIndex must be below _characterSlots here, or the array lookup throws.
        _characterFile = _characterFiles[_selectedFileIndex];
    }

    /// <summary>
    /// Slot 2 maps to characterFile_2.json.
    /// </summary>
    private string Get_FilePath(int _index) => Path.Combine(Application.persistentDataPath, $"characterFile_{_index}.json");

    private CharacterFile Load_CharacterFile(int _index)
    {
        string _path = Get_FilePath(_index);
        if (!File.Exists(_path)) { return new CharacterFile(); }
        // A missing file, or a file holding JSON null, yields a fresh CharacterFile; malformed
        // JSON throws instead.
        return JsonSerializer.Deserialize<CharacterFile>(File.ReadAllText(_path), _jsonOptions) ?? new CharacterFile();
    }

    /// <summary>
    /// Loads slot i from disk and makes it the current character file.
    /// </summary>
    public void Set_FileIndex(int _index)
    {
        if (_index < 0 || _index >= _characterFiles.Length) { return; }

        _selectedFileIndex = _index;
        // Rereading replaces the cached copy, so unsaved in-memory changes to that slot are lost.
        _characterFiles[_index] = Load_CharacterFile(_index);
        _characterFile = _characterFiles[_index];
    }

    /// <summary>
    /// Writes the current file. In game, the main player's live data is taken first (its
    /// appearance is the file's own and does not change).
    /// </summary>
    public void Save_ProfileData()
    {
        if (Player._mainPlayer)
        {
            Apply_PlayerData(Player._mainPlayer);
        }

        _characterFile._isEmptySlot = false;
        _characterFiles[_selectedFileIndex] = _characterFile;

        // CreateDirectory does nothing when the folder already exists.
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(Get_FilePath(_selectedFileIndex), JsonSerializer.Serialize(_characterFile, _jsonOptions));
    }

    private void Apply_PlayerData(Player _player)
    {
        PlayerStats _pStats = _player.GetComponent<PlayerStats>();
        PlayerInventory _pInventory = _player.GetComponent<PlayerInventory>();
        PlayerCasting _pCasting = _player.GetComponent<PlayerCasting>();
        PlayerCombat _pCombat = _player.GetComponent<PlayerCombat>();

        _characterFile._nickName = _player._nickname;
        _characterFile._currency = _pInventory._currentCurrency;
        _characterFile._isAltWeaponEquipped = _pCombat._isUsingAltWeapon;

        // Filled in place, so _statsProfile must already be non-null; the attributes go into a new
        // array sized to the live list.
        PlayerStats_Profile _stats = _characterFile._statsProfile;
        _stats._currentLevel = _pStats._currentLevel;
        _stats._currentExp = _pStats._currentExp;
        _stats._currentAttributePoints = _pStats._currentAttributePoints;
        _stats._currentSkillPoints = _pStats._currentSkillPoints;
        _stats._playerAttributes = new AttributeStruct[_pStats._playerAttributes.Count];
        for (int i = 0; i < _stats._playerAttributes.Length; i++)
        {
            _stats._playerAttributes[i] = _pStats._playerAttributes[i];
        }

        // Skills and inventory are replaced by new arrays built from the live lists.
        _characterFile._skillsProfile = new PlayerCasting_SkillsProfile { _skillStructs = _pCasting._playerSkillStructs.ToArray() };
        _characterFile._inventoryProfile = _pInventory._heldItems.ToArray();
    }
}
