/*
 * Renders one character save slot in the selection list and selects it on click.
 * Select_CharacterData passes this entry's _dataID to the profile manager as the file index. Each
 * frame Update highlights the entry whose file is the manager's current one. It then shows either
 * an empty-slot label or the nickname and level.
 */
using UnityEngine.UI;
using UnityEngine;

public class CharacterSelectListDataEntry : ListDataEntry
{
    [Header("Character Select Data Entry")]
    public CharacterFile _characterFileData;

    [SerializeField] private Image _selectedImage = null;
    [SerializeField] private Text _characterNicknameText;
    [SerializeField] private Text _characterInfoText;

    public Button _characterFileSelectButton = null;
    public void Select_CharacterData()
    {
        ProfileDataManager._current.Set_FileIndex(_dataID);
    }

    void Update()
    {
        if (_characterFileData == ProfileDataManager._current._characterFile)
        {
            _selectedImage.enabled = true;
        }
        else
        {
            _selectedImage.enabled = false;
        }

        if (_characterFileData._isEmptySlot)
        {
            _characterNicknameText.text = $"Empty Slot";
            _characterInfoText.text = "-";
            return;
        }

        _characterNicknameText.text = $"{_characterFileData._nickName}";
        _characterInfoText.text = $"Lv. {_characterFileData._statsProfile._currentLevel} Freelancer";
    }
}
