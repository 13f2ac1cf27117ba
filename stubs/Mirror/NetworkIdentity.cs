// Stand-in for Mirror's NetworkIdentity: network id and host-mode flags of a spawned object (set by NetworkServer/NetworkClient).
using UnityEngine;

namespace Mirror
{
    public sealed class NetworkIdentity : MonoBehaviour
    {
        public uint netId { get; internal set; }
        /// <summary>Non-zero for objects that NetworkServer.SpawnObjects found in a scene (reset, not destroyed, on shutdown).</summary>
        public ulong sceneId { get; internal set; }
        public bool isServer { get; internal set; }
        public bool isClient { get; internal set; }
        public bool isLocalPlayer { get; internal set; }
        public bool isOwned { get; internal set; }
        public NetworkConnectionToClient connectionToClient { get; internal set; }

        /// <summary>The NetworkBehaviours of this object and its children, taken at spawn.</summary>
        public NetworkBehaviour[] NetworkBehaviours { get; internal set; } = new NetworkBehaviour[0];

        internal bool destroyCalled;

        internal void ResetState()
        {
            netId = 0;
            isServer = isClient = isLocalPlayer = isOwned = false;
            connectionToClient = null;
        }

        // As in Mirror: destroying a spawned object unspawns it on the server.
        void OnDestroy()
        {
            if (netId != 0 && NetworkServer.spawned.TryGetValue(netId, out NetworkIdentity id) && ReferenceEquals(id, this))
                NetworkServer.DestroyObject(this, false);
        }
    }
}
