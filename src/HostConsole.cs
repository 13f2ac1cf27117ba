using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's console panel. While it is open, or its input field has focus, the player counts as
/// being in UI or in chat.
/// </summary>
public class HostConsole : MonoBehaviour
{
    public static HostConsole _current;

    [Header("Host Console")]
    [SerializeField] private MenuElement _consoleElement = null;
    [SerializeField] private InputField _consoleInputField = null;
    public bool _isOpen = false;
    public bool _focusedInInput = false;

    private void Awake()
    {
        _current = this;
    }

    private void Update()
    {
        _consoleElement.isEnabled = _isOpen;
        _focusedInInput = _isOpen && _consoleInputField.isFocused;
    }
}
