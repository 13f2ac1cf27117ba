using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the tab menu's cells. The tab menu calls Handle_CellUpdate each frame while the cell
/// shows; rows are made from the cell's row prefab under its content.
/// </summary>
public class TabMenuCell : MonoBehaviour
{
    [Header("Tab Menu Cell")]
    public MenuElement _cellElement = null;
    public MenuElement _menuCellPromptElement = null;
    [HideInInspector] public Player _mainPlayer = null;

    [Header("Cell List")]
    public GameObject _listDataEntryPrefab = null;
    public Transform _listDataContent = null;
    public List<ListDataEntry> _listDataEntries = new List<ListDataEntry>();

    // prevents command spam from the cell's buttons
    public bool _bufferCommandRequest = false;

    public virtual void Handle_CellUpdate() { }

    public void Init_CommandBuffer(float _time)
    {
        _bufferCommandRequest = true;
        Invoke(nameof(Disable_CommandBuffer), _time);
    }

    private void Disable_CommandBuffer() => _bufferCommandRequest = false;

    protected void Clear_ListDataEntries()
    {
        foreach (ListDataEntry _entry in _listDataEntries)
        {
            Destroy(_entry.gameObject);
        }
        _listDataEntries.Clear();
    }

    protected T Create_ListDataEntry<T>(int _dataID) where T : ListDataEntry
    {
        GameObject _entryObject = Instantiate(_listDataEntryPrefab, _listDataContent);
        T _entry = _entryObject.GetComponent<T>();
        _entry._dataID = _dataID;
        _listDataEntries.Add(_entry);
        return _entry;
    }

    /// <summary>
    /// One row a held item (equipment only when asked). Items without a found asset get no row.
    /// </summary>
    public void Refresh_ItemListEntries(PlayerInventory _pInventory, bool _equipmentOnly)
    {
        Clear_ListDataEntries();

        for (int i = 0; i < _pInventory._heldItems.Count; i++)
        {
            ScriptableItem _scriptItem = _pInventory._scriptableItems[i];
            if (!_scriptItem) { continue; }
            if (_equipmentOnly && !_scriptItem._isEquipmentItem) { continue; }

            ItemListDataEntry _entry = Create_ListDataEntry<ItemListDataEntry>(i);
            _entry._itemData = _pInventory._heldItems[i];
            _entry._scriptableItem = _scriptItem;
            _entry.Apply_ItemDataInfo();
        }
    }
}
