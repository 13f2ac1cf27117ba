using UnityEngine;
using Mirror;

/// <summary>
/// An item (or a currency drop) lying in the world on the Interactable layer. When tagged, only
/// the tagged player may take it. It can be picked up after a short delay.
/// </summary>
public class ItemObject : NetworkBehaviour, IInteractable
{
    [Header("Item Object")]
    [SyncVar] public NetworkIdentity _taggedID = null;
    [SyncVar] public bool _isPickedUp = false;
    public bool _canPickUp = false;
    [SerializeField] private float _pickUpDelay = 0.65f;
    public ScriptableItem _foundItem = null;

    [Header("Item Data")]
    [SyncVar] public string _itemName;
    [SyncVar] public int _itemQuantity = 1;
    [SyncVar] public int _itemMaxQuantity = 1;
    [SyncVar] public int _attackStat;
    [SyncVar] public int _defenseStat;
    [SyncVar] public int _magicAttackStat;
    [SyncVar] public int _rangedAttackStat;
    [SyncVar] public int _currencyDropAmount = 0;

    void Start()
    {
        // Every copy finds the item by its synced name (a currency drop shows as the currency item).
        _foundItem = _currencyDropAmount > 0 ? GameManager._current._currencyItem : GameManager._current.LocateItem(_itemName);

        if (isServer) { Invoke("Enable_PickUp", _pickUpDelay); }
    }

    [ServerCallback]
    private void Enable_PickUp() => _canPickUp = true;

    /// <summary>
    /// Taken by a player: the object leaves the world.
    /// </summary>
    [Server]
    public void OnInteract(NetworkIdentity _netID)
    {
        if (!NetworkServer.active) { return; }

        NetworkServer.Destroy(gameObject);
    }
}
