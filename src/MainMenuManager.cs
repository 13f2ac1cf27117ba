using UnityEngine;

/// <summary>
/// Holds the main menu state; each condition has one panel, and only the panel of the current
/// condition is shown.
/// </summary>
public class MainMenuManager : MonoBehaviour
{
    public static MainMenuManager _current;

    [Header("Main Menu")]
    public MainMenuCondition _mainMenuCondition = MainMenuCondition.MainMenu;
    // Indexed by MainMenuCondition.
    [SerializeField] private MenuElement[] _menuElements = new MenuElement[5];

    private void Awake()
    {
        _current = this;
    }

    private void Start()
    {
        Set_MenuCondition(_mainMenuCondition);
    }

    public void Set_MenuCondition(MainMenuCondition _condition)
    {
        _mainMenuCondition = _condition;

        for (int i = 0; i < _menuElements.Length; i++)
        {
            _menuElements[i].isEnabled = i == (int)_condition;
        }
    }
}
