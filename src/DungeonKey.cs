/*
 * Networked dungeon key. The server hands the key's type once to the player who last used its
 * InteractTrigger. Two synced fields decide which key model and which pickup effect each client
 * shows.
 */
using UnityEngine;
using Mirror;

public class DungeonKey : NetworkBehaviour
{
    InteractTrigger _interactTrigger = null;

    [Header("Dungeon Key")]
    [SyncVar(hook = nameof(OnChangeKeyType))] public DungeonKey_Type _keyType = DungeonKey_Type.Ruby; //specific for the dungeon door keys

    public GameObject[] _keyVisuals = new GameObject[3];

    public GameObject[] _keyPickupEffects = new GameObject[3];

    [SyncVar(hook = nameof(OnPickupKey))] public bool _isPickedUp = false;

    /// <summary>
    /// Hides every model and then shows the one at the enum's index, so each key type needs a
    /// matching slot in _keyVisuals.
    /// </summary>
    void OnChangeKeyType(DungeonKey_Type _old, DungeonKey_Type _new)
    {
        for (int i = 0; i < _keyVisuals.Length; i++)
        {
            _keyVisuals[i].SetActive(false);
        }

        _keyVisuals[(int)_new].SetActive(true);
    }

    void OnPickupKey(bool _oldBool, bool _newBool)
    {
        if (_newBool)
        {
            _keyPickupEffects[(int)_keyType].SetActive(true);
        }
    }

    void Awake()
    {
        _interactTrigger = GetComponent<InteractTrigger>();

        for (int i = 0; i < _keyVisuals.Length; i++)
        {
            _keyVisuals[i].SetActive(false);
        }

        _keyVisuals[(int)_keyType].SetActive(true);
    }

    [ServerCallback]
    public void Init_PickupKey()
    {
        // This guard makes the pickup one-shot, because nothing in this class sets _isPickedUp
        // back to false.
        if (_isPickedUp)
            return;

        _interactTrigger._lastNetID.gameObject.GetComponent<PlayerDungeoneering>().Receive_DungeonKey(_keyType);

        _isPickedUp = true;
    }
}
