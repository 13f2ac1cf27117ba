// Stand-in for Smooth Sync's SmoothSyncMirror: the message handlers the game registers; nothing in the game sends the state, so they do nothing.
using Mirror;

namespace Smooth
{
    public class SmoothSyncMirror : NetworkBehaviour
    {
        /// <summary>Server handler: the owner's state arrives from a client.</summary>
        public static void HandleSync(NetworkConnectionToClient conn, NetworkStateMirror msg) { }

        /// <summary>Client handler: the state arrives from the server.</summary>
        public static void HandleSync(NetworkStateMirror msg) { }
    }
}
