/*
 * Tracks on the server which of three dungeon keys a player holds, as SyncVar flags that Mirror
 * replicates to clients. Receive_DungeonKey and Remove_DungeonKey each message the owning client
 * first and then set or clear the flag matching the key type. A key type outside the three cases
 * changes no flag but still sends the message.
 */
using Mirror;
using UnityEngine;
using UnityEngine.AI;

public class PlayerDungeoneering : NetworkBehaviour
{
    private ChatBehaviour _cB = null;

    [Header("Dungeoneering")]
    [SyncVar]
    public bool _hasRubyKey = false;
    [SyncVar]
    public bool _hasSapphireKey = false;
    [SyncVar]
    public bool _hasEmeraldKey = false;

    private void Awake()
    {
        // Caches the chat component that both key methods use to message the owning client, so it
        // must be on the same object.
        _cB = GetComponent<ChatBehaviour>();
    }

    [ServerCallback]
    public void Receive_DungeonKey(DungeonKey_Type _key)
    {
        // Stops a call made off the server before it sends a message or writes a SyncVar.
        if (!NetworkServer.active) { return; }

        _cB.Target_GameLogicMessage("You recieved a " + _key + " Key.");

        switch (_key)
        {
            case DungeonKey_Type.Ruby:
                _hasRubyKey = true;
                break;

            case DungeonKey_Type.Sapphire:
                _hasSapphireKey = true;
                break;

            case DungeonKey_Type.Emerald:
                _hasEmeraldKey = true;
                break;
        }
    }

    /// <summary>
    /// Mirror of Receive_DungeonKey; clears the flag and tells the owning client.
    /// </summary>
    [ServerCallback]
    public void Remove_DungeonKey(DungeonKey_Type _key)
    {
        if (!NetworkServer.active) { return; }

        _cB.Target_GameLogicMessage("You lost a " + _key + " Key.");

        switch (_key)
        {
            case DungeonKey_Type.Ruby:
                _hasRubyKey = false;
                break;

            case DungeonKey_Type.Sapphire:
                _hasSapphireKey = false;
                break;

            case DungeonKey_Type.Emerald:
                _hasEmeraldKey = false;
                break;
        }
    }
}
