using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stats tab: one attribute row an attribute. Points put into rows come from the phantom pool and
/// are projected onto the shown stats until they are applied through PlayerStats.
/// </summary>
public class StatsMenuCell : TabMenuCell
{
    private PlayerStats _pStats;

    [Header("Stats Cell")]
    public int _phantomAtbPoints = 0;
    public StatStruct _projectionStatStruct;

    [SerializeField] private Text _statsCell_attributePointsCounter = null;
    [SerializeField] private Text _statsCell_maxHealthCounter = null;
    [SerializeField] private Text _statsCell_maxManaCounter = null;
    [SerializeField] private Text _statsCell_attackCounter = null;
    [SerializeField] private Text _statsCell_magicAttackCounter = null;
    [SerializeField] private Text _statsCell_rangedAttackCounter = null;
    [SerializeField] private Text _statsCell_defenseCounter = null;
    [SerializeField] private Button _applyAttributePointsButton = null;

    public override void Handle_CellUpdate()
    {
        _pStats = _mainPlayer.GetComponent<PlayerStats>();

        // Rows are made again when the player's attribute list changes size.
        if (_listDataEntries.Count != _pStats._playerAttributes.Count)
        {
            Clear_ListDataEntries();
            for (int i = 0; i < _pStats._playerAttributes.Count; i++)
            {
                Create_ListDataEntry<AttributeListDataEntry>(i);
            }
        }

        // Without a preview the phantom pool and the projection follow the live values.
        if (!Is_ApplyingPoints())
        {
            _phantomAtbPoints = _pStats._currentAttributePoints;
            _projectionStatStruct = _pStats._statStruct;
        }

        _statsCell_attributePointsCounter.text = $"{_phantomAtbPoints}";
        _statsCell_maxHealthCounter.text = $"{_projectionStatStruct._maxHealth}";
        _statsCell_maxManaCounter.text = $"{_projectionStatStruct._maxMana}";
        _statsCell_attackCounter.text = $"{_projectionStatStruct._attack}";
        _statsCell_magicAttackCounter.text = $"{_projectionStatStruct._magicAttack}";
        _statsCell_rangedAttackCounter.text = $"{_projectionStatStruct._rangedAttack}";
        _statsCell_defenseCounter.text = $"{_projectionStatStruct._defense}";
        _applyAttributePointsButton.interactable = Is_ApplyingPoints();
    }

    private bool Is_ApplyingPoints()
    {
        foreach (ListDataEntry _entry in _listDataEntries)
        {
            if (((AttributeListDataEntry)_entry)._pointsPutIn > 0) { return true; }
        }
        return false;
    }

    /// <summary>
    /// Projection = live stats, with each previewing attribute's share at its live value swapped
    /// for its share at the held value.
    /// </summary>
    public void Project_PhantomAttributeStats()
    {
        if (!_mainPlayer) return;

        _pStats = _mainPlayer.GetComponent<PlayerStats>();
        ScriptableStatAttribute[] _attributes = GameManager._current._statLogics._statAttributes;
        _projectionStatStruct = _pStats._statStruct;

        foreach (ListDataEntry _entry in _listDataEntries)
        {
            AttributeListDataEntry _atbEntry = (AttributeListDataEntry)_entry;
            if (_atbEntry._pointsPutIn <= 0) { continue; }

            ScriptableStatAttribute _attribute = _attributes[_atbEntry._dataID];
            StatStruct _liveShare = _attribute.CalculateStatStruct(_pStats, _pStats._playerAttributes[_atbEntry._dataID]._attributeValue, new StatStruct());

            StatStruct _base = _projectionStatStruct;
            _base._maxHealth -= _liveShare._maxHealth;
            _base._maxMana -= _liveShare._maxMana;
            _base._attack -= _liveShare._attack;
            _base._magicAttack -= _liveShare._magicAttack;
            _base._rangedAttack -= _liveShare._rangedAttack;
            _base._defense -= _liveShare._defense;

            // writes _projectionStatStruct
            _attribute.Project_AttributeCalculation(_pStats, _atbEntry._heldAttributeValue, _base);
        }
    }

    /// <summary>
    /// Applies every previewed point through PlayerStats and ends the previews.
    /// </summary>
    public void Apply_AttributePoints()
    {
        if (!_mainPlayer) return;

        // prevents command spam
        if (_bufferCommandRequest) return;

        _pStats = _mainPlayer.GetComponent<PlayerStats>();
        foreach (ListDataEntry _entry in _listDataEntries)
        {
            AttributeListDataEntry _atbEntry = (AttributeListDataEntry)_entry;
            if (_atbEntry._pointsPutIn > 0)
            {
                _pStats.Cmd_ApplyAttributePoints(_atbEntry._dataID, _atbEntry._pointsPutIn);
            }
            _atbEntry._isApplyingAttributePoints = false;
            _atbEntry._pointsPutIn = 0;
        }

        Init_CommandBuffer(0.30f);
    }
}
