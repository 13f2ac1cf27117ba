// Stand-in for Mirror's NetworkBehaviour: flags forwarded from the object's NetworkIdentity (all false while unspawned) and the start/stop callbacks.
using UnityEngine;

namespace Mirror
{
    public abstract class NetworkBehaviour : MonoBehaviour
    {
        NetworkIdentity __netIdentity;
        internal object[] __syncVarSnapshot; // last seen [SyncVar] values (see SyncVarTracker)

        public NetworkIdentity netIdentity
        {
            get
            {
                if (__netIdentity == null)
                {
                    for (Transform t = transform; t != null && __netIdentity == null; t = t.parent)
                        __netIdentity = t.GetComponent<NetworkIdentity>();
                }
                return __netIdentity;
            }
        }

        /// <summary>
        /// Without a NetworkIdentity on the object or a parent, this stub gives false, netId 0 or a
        /// null connection, where Mirror reads the identity without checking for null.
        /// </summary>
        public bool isServer => netIdentity != null && netIdentity.isServer;
        public bool isClient => netIdentity != null && netIdentity.isClient;
        public bool isLocalPlayer => netIdentity != null && netIdentity.isLocalPlayer;
        public bool isOwned => netIdentity != null && netIdentity.isOwned;
        public bool hasAuthority => isOwned;
        public bool isServerOnly => isServer && !isClient;
        public bool isClientOnly => isClient && !isServer;
        public uint netId => netIdentity != null ? netIdentity.netId : 0;
        public NetworkConnectionToClient connectionToClient => netIdentity != null ? netIdentity.connectionToClient : null;

        public virtual void OnStartServer() { }
        public virtual void OnStopServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStopClient() { }
        public virtual void OnStartAuthority() { }
    }
}
