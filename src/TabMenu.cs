using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The in-game tab menu: opened and closed by its key, shows one cell at a time and runs that
/// cell's update. Item rows of the equip and item cells are made again when the held items change.
/// </summary>
public class TabMenu : MonoBehaviour
{
    public static TabMenu _current;

    [Header("Tab Menu")]
    [SerializeField] private MenuElement _tabMenuElement = null;
    public bool _isOpen = false;
    public int _selectedListID = 0;

    [Header("Tab Menu Cells")]
    [SerializeField] private TabMenuCell[] _tabMenuCells = new TabMenuCell[0];
    [SerializeField] private int _currentCellIndex = 0;
    public EquipMenuCell _equipCell = null;
    public StatsMenuCell _statsCell = null;
    public ItemMenuCell _itemCell = null;

    [Header("Skill List")]
    public GameObject _skillListEntryPrefab = null;
    public Transform _skillListContent = null;

    private readonly List<ItemData> _shownItems = new List<ItemData>();

    private void Awake()
    {
        _current = this;
    }

    private void Update()
    {
        Player _mainPlayer = Player._mainPlayer;
        if (!_mainPlayer) { return; }

        // A cell's cached player components are filled by one update as soon as the player is known.
        foreach (TabMenuCell _cell in _tabMenuCells)
        {
            if (_cell._mainPlayer != _mainPlayer)
            {
                _cell._mainPlayer = _mainPlayer;
                _cell.Handle_CellUpdate();
            }
        }

        Handle_ItemListEntries(_mainPlayer.GetComponent<PlayerInventory>());

        if (Input.GetKeyDown(InputControlManager.current.tabMenu) && !_mainPlayer._inChat)
        {
            _isOpen = !_isOpen;
        }

        _tabMenuElement.isEnabled = _isOpen;
        for (int i = 0; i < _tabMenuCells.Length; i++)
        {
            _tabMenuCells[i]._cellElement.isEnabled = _isOpen && i == _currentCellIndex;
        }

        if (_isOpen)
        {
            _tabMenuCells[_currentCellIndex].Handle_CellUpdate();
        }
    }

    private void Handle_ItemListEntries(PlayerInventory _pInventory)
    {
        bool _changed = _shownItems.Count != _pInventory._heldItems.Count;
        for (int i = 0; !_changed && i < _shownItems.Count; i++)
        {
            _changed = _shownItems[i] != _pInventory._heldItems[i];
        }
        if (!_changed) { return; }

        _shownItems.Clear();
        _shownItems.AddRange(_pInventory._heldItems);
        _equipCell.Refresh_ItemListEntries(_pInventory, true);
        _itemCell.Refresh_ItemListEntries(_pInventory, false);
        _equipCell.Refresh_EquipCells();
    }

    // called from the tab buttons
    public void Select_TabMenuCell(int _index)
    {
        _currentCellIndex = _index;
        _tabMenuCells[_currentCellIndex].Handle_CellUpdate();
    }

    /// <summary>
    /// Opens the prompt window of the showing cell for the row's index.
    /// </summary>
    public void EnableCellPromptWindow(int _id)
    {
        _selectedListID = _id;

        TabMenuCell _cell = _tabMenuCells[_currentCellIndex];
        if (_cell == _equipCell)
        {
            _equipCell.EquipCell_EquipPrompt(_id);
        }
        else
        {
            _cell._menuCellPromptElement.isEnabled = true;
        }
    }
}
