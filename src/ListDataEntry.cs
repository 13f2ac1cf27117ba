/*
 * Base for list rows: holds the row's name label, index and highlight flag, and opens the tab
 * menu's prompt window for that index.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public abstract class ListDataEntry : MonoBehaviour
{
    [Header("List Data Entry")]
    public Text _dataNameText = null;
    public int _dataID = 0;
    public bool _isHighlighted = false;

    public void InGameUICells_InitPrompt() => TabMenu._current.EnableCellPromptWindow(_dataID);
    public void ListEntry_isHighlighted(bool isTrue) => _isHighlighted = isTrue;
}
