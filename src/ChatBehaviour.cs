using System.Collections.Generic;
using UnityEngine;
using Mirror;

/// <summary>
/// The player's chat log. Game logic lines (pickups, equips, casts) are sent by the server to the
/// owning client only.
/// </summary>
public class ChatBehaviour : NetworkBehaviour
{
    [Header("Chat")]
    [Tooltip("True while the local player types in the chat input.")]
    public bool focusedInChat = false;
    public List<string> _chatMessages = new List<string>();

    [TargetRpc]
    public void Target_GameLogicMessage(string _message)
    {
        _chatMessages.Add(_message);
    }
}
