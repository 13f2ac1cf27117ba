using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Character select screen: one row a save slot, creating a character in an empty slot, and
/// entering the game with the selected one.
/// </summary>
public class CharacterSelectManager : MonoBehaviour
{
    [Header("Character Select")]
    [SerializeField] private CharacterCreationManager _characterCreationManager = null;
    [SerializeField] private GameObject _characterSelectEntryPrefab = null;
    [SerializeField] private Transform _characterSelectContent = null;
    [SerializeField] private Button _playButton = null;
    [SerializeField] private Button _createButton = null;
    public List<CharacterSelectListDataEntry> _characterSelectEntries = new List<CharacterSelectListDataEntry>();

    private void Start()
    {
        CharacterFile[] _files = ProfileDataManager._current._characterFiles;
        for (int i = 0; i < _files.Length; i++)
        {
            GameObject _entryObject = Instantiate(_characterSelectEntryPrefab, _characterSelectContent);
            CharacterSelectListDataEntry _entry = _entryObject.GetComponent<CharacterSelectListDataEntry>();
            _entry._dataID = i;
            _entry._characterFileData = _files[i];
            _entry._characterFileSelectButton.onClick.AddListener(_entry.Select_CharacterData);
            _characterSelectEntries.Add(_entry);
        }
    }

    private void Update()
    {
        ProfileDataManager _profile = ProfileDataManager._current;

        // Files are reloaded on selection, so the rows are pointed at the current ones each frame.
        for (int i = 0; i < _characterSelectEntries.Count; i++)
        {
            _characterSelectEntries[i]._characterFileData = _profile._characterFiles[i];
        }

        _playButton.interactable = !_profile._characterFile._isEmptySlot;
        _createButton.interactable = _profile._characterFile._isEmptySlot;
    }

    /// <summary>
    /// Only an empty slot can take a new character.
    /// </summary>
    public void Init_CharacterCreation()
    {
        if (!ProfileDataManager._current._characterFile._isEmptySlot) { return; }

        MainMenuManager._current.Set_MenuCondition(MainMenuCondition.CharacterCreation);
        _characterCreationManager.SelectRace(0);
    }

    /// <summary>
    /// Starts a host game with the selected character; an empty slot has nothing to play.
    /// </summary>
    public void Init_PlayCharacter()
    {
        if (ProfileDataManager._current._characterFile._isEmptySlot) { return; }

        MainMenuManager._current.Set_MenuCondition(MainMenuCondition.In_Game);
        AtlyssNetworkManager._current.StartHost();
    }
}
