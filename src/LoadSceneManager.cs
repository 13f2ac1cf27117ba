using UnityEngine;

/// <summary>
/// The load screen shown while the player is connecting or loading into the game.
/// </summary>
public class LoadSceneManager : MonoBehaviour
{
    public static LoadSceneManager _current;

    [Header("Load Screen")]
    [SerializeField] private MenuElement _loadScreenElement = null;
    public bool _isLoadingScreen = false;

    private void Awake()
    {
        _current = this;
    }

    public void Init_LoadScreen()
    {
        _isLoadingScreen = true;
        _loadScreenElement.isEnabled = true;
    }

    public void Disable_LoadScreen()
    {
        _isLoadingScreen = false;
        _loadScreenElement.isEnabled = false;
    }
}
