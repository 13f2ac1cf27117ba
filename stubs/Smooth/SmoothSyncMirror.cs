// Stand-in for Smooth Sync's SmoothSyncMirror: its message handlers apply a received state to the spawned object's transform (no interpolation).
using Mirror;

namespace Smooth
{
    public class SmoothSyncMirror : NetworkBehaviour
    {
        /// <summary>Server handler: the owner's state arrives from a client.</summary>
        public static void HandleSync(NetworkConnectionToClient conn, NetworkStateMirror msg) => Apply(msg);

        /// <summary>Client handler: the state arrives from the server.</summary>
        public static void HandleSync(NetworkStateMirror msg) => Apply(msg);

        static void Apply(NetworkStateMirror msg)
        {
            if (!NetworkServer.spawned.TryGetValue(msg.netID, out NetworkIdentity id) || id == null) return;
            id.transform.position = msg.position;
            id.transform.rotation = msg.rotation;
        }
    }
}
