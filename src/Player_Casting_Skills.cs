using System.Collections.Generic;
using UnityEngine;
using Mirror;

public partial class PlayerCasting
{
    // Skill rows (SkillListDataEntry) of the local player in the tab menu, one per synced skill.
    private readonly List<SkillListDataEntry> _skillListEntries = new List<SkillListDataEntry>();

    /// <summary>
    /// Server: builds the skill library for the race and fills _syncSkills with one entry per library
    /// skill, in library order (so a sync index is a library index). A saved struct with the same
    /// library index is used as it is; otherwise the skill starts at rank 1, applied to the loadout
    /// slot of its index while slots remain. Clients build their library through
    /// Target_Client_InitSkillLibrary.
    /// </summary>
    [ServerCallback]
    public void Server_InitSkills(string _raceTag, SkillStruct[] _savedSkills)
    {
        if (!NetworkServer.active) { return; }

        Init_SkillLibrary(GameManager._current.LocateRace(_raceTag), null, null);

        for (int i = 0; i < _skillLibrary.Count; i++)
        {
            SkillStruct _skill = new SkillStruct
            {
                _skillLibraryIndex = i,
                _rank = 1,
                _loadoutIndex = i,
                _isAppliedToLoadout = i < _skillLoadout.Length
            };

            if (_savedSkills != null)
            {
                for (int s = 0; s < _savedSkills.Length; s++)
                {
                    if (_savedSkills[s]._skillLibraryIndex == i) { _skill = _savedSkills[s]; }
                }
            }

            _syncSkills.Add(_skill);
        }

        Target_Client_InitSkillLibrary(_raceTag, string.Empty, string.Empty);
    }

    /// <summary>
    /// Keeps _playerSkillStructs in step with _syncSkills, rebuilds the loadout from the structs
    /// applied to it, and refreshes the local player's skill rows.
    /// </summary>
    void OnSkillsUpdated(SyncList<SkillStruct>.Operation _op, int _index, SkillStruct _oldItem, SkillStruct _newItem)
    {
        switch (_op)
        {
            case SyncList<SkillStruct>.Operation.OP_ADD:
                _playerSkillStructs.Add(_newItem);
                break;

            case SyncList<SkillStruct>.Operation.OP_SET:
                _playerSkillStructs[_index] = _newItem;
                break;
        }

        Refresh_SkillLoadout();
        Refresh_SkillListEntries();
    }

    void Refresh_SkillLoadout()
    {
        for (int i = 0; i < _skillLoadout.Length; i++)
        {
            _skillLoadout[i] = null;
        }

        for (int i = 0; i < _playerSkillStructs.Count; i++)
        {
            SkillStruct _skill = _playerSkillStructs[i];
            if (!_skill._isAppliedToLoadout) { continue; }

            _skillLoadout[_skill._loadoutIndex] = _skillLibrary[_skill._skillLibraryIndex];
        }
    }

    [ClientCallback]
    void Refresh_SkillListEntries()
    {
        if (!isLocalPlayer) { return; }

        // One row per skill struct: add missing rows, drop extra ones.
        while (_skillListEntries.Count < _playerSkillStructs.Count)
        {
            GameObject _row = Instantiate(TabMenu._current._skillListEntryPrefab, TabMenu._current._skillListContent);
            _skillListEntries.Add(_row.GetComponent<SkillListDataEntry>());
        }
        while (_skillListEntries.Count > _playerSkillStructs.Count)
        {
            Destroy(_skillListEntries[_skillListEntries.Count - 1].gameObject);
            _skillListEntries.RemoveAt(_skillListEntries.Count - 1);
        }

        for (int i = 0; i < _skillListEntries.Count; i++)
        {
            SkillStruct _skill = _playerSkillStructs[i];
            SkillListDataEntry _entry = _skillListEntries[i];
            _entry._skillStruct = _skill;
            _entry._scriptSkill = _skillLibrary[_skill._skillLibraryIndex];
        }
    }
}
