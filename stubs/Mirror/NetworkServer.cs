// Stand-in for Mirror's NetworkServer in host mode: spawning, the local connection, message handlers, no transport.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mirror
{
    public static class NetworkServer
    {
        public static bool active { get; internal set; }
        public static LocalConnectionToClient localConnection { get; private set; }
        public static readonly Dictionary<uint, NetworkIdentity> spawned = new Dictionary<uint, NetworkIdentity>();

        static readonly Dictionary<Type, Action<NetworkConnectionToClient, object>> handlers = new Dictionary<Type, Action<NetworkConnectionToClient, object>>();
        static uint nextNetworkId = 1;
        static ulong nextSceneId = 1;

        /// <summary>Starts the server; SyncVar hooks are checked at each EngineHost.EndOfFrame from now on.</summary>
        public static void Listen()
        {
            active = true;
            RegisterHandler<ReadyMessage>((conn, msg) => SetClientReady(conn));
            EngineHost.EndOfFrame -= SyncVarTracker.Check;
            EngineHost.EndOfFrame += SyncVarTracker.Check;
        }

        internal static void SetLocalConnection(LocalConnectionToClient conn) => localConnection = conn;

        // ---- messages ----
        public static void RegisterHandler<T>(Action<NetworkConnectionToClient, T> handler, bool requireAuthentication = true) where T : struct, NetworkMessage
            => handlers[typeof(T)] = (conn, msg) => handler(conn, (T)msg);

        /// <summary>
        /// Here requireAuthentication is ignored, and RegisterHandler already overwrites an
        /// existing handler without a word. Mirror warns when RegisterHandler replaces a handler,
        /// and with requireAuthentication it drops messages from unauthenticated connections.
        /// </summary>
        public static void ReplaceHandler<T>(Action<NetworkConnectionToClient, T> handler, bool requireAuthentication = true) where T : struct, NetworkMessage
            => RegisterHandler(handler, requireAuthentication);

        internal static void Deliver<T>(NetworkConnectionToClient conn, T message) where T : struct, NetworkMessage
        {
            if (!active) { Debug.LogError($"Send {typeof(T).Name}: the server is not active."); return; }
            if (handlers.TryGetValue(typeof(T), out var handler)) handler(conn, message);
            else Debug.LogWarning($"Unknown message {typeof(T).Name} on the server: no handler registered.");
        }

        // ---- ready / players ----
        /// <summary>Marks the connection ready; the local client then starts (OnStartClient...) every object spawned so far.</summary>
        public static void SetClientReady(NetworkConnectionToClient conn)
        {
            conn.isReady = true;
            if (conn == localConnection && NetworkClient.active)
                foreach (NetworkIdentity id in spawned.Values.ToList())
                    if (id != null && !id.isClient) StartClientSide(id);
        }

        public static bool AddPlayerForConnection(NetworkConnectionToClient conn, GameObject player)
        {
            // Mirror logs and returns false for a player without a NetworkIdentity, but here one
            // is added and true is always returned.
            NetworkIdentity id = IdentityOf(player);
            conn.identity = id;
            if (conn == localConnection) NetworkClient.localPlayer = id;
            SetClientReady(conn);
            Spawn(player, conn);
            return true;
        }

        public static void DestroyPlayerForConnection(NetworkConnectionToClient conn)
        {
            foreach (NetworkIdentity id in conn.owned.ToList())
                if (id != null) DestroyObject(id, true);
            conn.owned.Clear();
            conn.identity = null;
        }

        // ---- spawning ----
        public static void Spawn(GameObject obj, NetworkConnection ownerConnection = null)
        {
            // Mirror refuses to spawn while the server is inactive or when the object has no
            // NetworkIdentity, and it warns on a second spawn. Here the server state is not
            // checked, a missing NetworkIdentity is added, and a repeat spawn returns without a
            // warning.
            NetworkIdentity id = IdentityOf(obj);
            if (id.netId != 0 && spawned.ContainsKey(id.netId)) return; // already spawned

            id.netId = nextNetworkId++;
            id.isServer = true;
            id.connectionToClient = ownerConnection as NetworkConnectionToClient;
            if (id.connectionToClient != null) id.connectionToClient.owned.Add(id);
            id.NetworkBehaviours = obj.GetComponentsInChildren<NetworkBehaviour>(true);
            spawned[id.netId] = id;
            SyncVarTracker.Snapshot(id); // no hook for the values at spawn

            foreach (NetworkBehaviour b in id.NetworkBehaviours) b.OnStartServer();
            if (NetworkClient.active && localConnection != null && localConnection.isReady) StartClientSide(id);
        }

        /// <summary>Spawns every active NetworkIdentity not yet spawned (scene objects; prefab templates sit under an inactive parent).</summary>
        public static bool SpawnObjects()
        {
            if (!active) return false;
            // Mirror also finds inactive scene objects, activates them and spawns them, with
            // sceneIds set in the editor. Here FindObjectsOfType returns only active ones, and
            // sceneIds are numbered at run time.
            foreach (NetworkIdentity id in UnityEngine.Object.FindObjectsOfType<NetworkIdentity>())
            {
                if (id.netId != 0 || id.destroyCalled) continue;
                if (id.sceneId == 0) id.sceneId = nextSceneId++;
                Spawn(id.gameObject);
            }
            return true;
        }

        internal static void StartClientSide(NetworkIdentity id)
        {
            id.isClient = true;
            id.isOwned = id.connectionToClient != null && id.connectionToClient == localConnection;
            id.isLocalPlayer = NetworkClient.localPlayer == id;
            if (id.isLocalPlayer && NetworkClient.connection != null) NetworkClient.connection.identity = id;
            foreach (NetworkBehaviour b in id.NetworkBehaviours) b.OnStartClient();
            if (id.isOwned) foreach (NetworkBehaviour b in id.NetworkBehaviours) b.OnStartAuthority();
        }

        internal static void StopClientSide(NetworkIdentity id)
        {
            if (!id.isClient) return;
            foreach (NetworkBehaviour b in id.NetworkBehaviours) b.OnStopClient();
            if (NetworkClient.connection != null && ReferenceEquals(NetworkClient.connection.identity, id)) NetworkClient.connection.identity = null;
            id.isClient = id.isOwned = id.isLocalPlayer = false;
        }

        /// <summary>Stops the object on client and server (OnStopClient, OnStopServer) and resets its identity; keeps the object.</summary>
        public static void UnSpawn(GameObject obj)
        {
            NetworkIdentity id = obj != null ? obj.GetComponent<NetworkIdentity>() : null;
            if (id != null) DestroyObject(id, false);
        }

        /// <summary>Unspawns the object, then UnityEngine.Object.Destroy.</summary>
        public static void Destroy(GameObject obj)
        {
            if (obj == null) return;
            NetworkIdentity id = obj.GetComponent<NetworkIdentity>();
            if (id != null) DestroyObject(id, true);
            else UnityEngine.Object.Destroy(obj);
        }

        internal static void DestroyObject(NetworkIdentity id, bool destroyGameObject)
        {
            if (id.netId != 0 && spawned.TryGetValue(id.netId, out NetworkIdentity found) && ReferenceEquals(found, id))
            {
                spawned.Remove(id.netId);
                StopClientSide(id);
                foreach (NetworkBehaviour b in id.NetworkBehaviours) b.OnStopServer();
                NetworkConnectionToClient conn = id.connectionToClient;
                if (conn != null)
                {
                    conn.owned.Remove(id);
                    if (ReferenceEquals(conn.identity, id)) conn.identity = null;
                }
                if (ReferenceEquals(NetworkClient.localPlayer, id)) NetworkClient.localPlayer = null;
                id.ResetState();
            }
            if (destroyGameObject && id != null)
            {
                id.destroyCalled = true; // deferred destroy: not a scene object to spawn again
                UnityEngine.Object.Destroy(id.gameObject);
            }
        }

        static NetworkIdentity IdentityOf(GameObject obj)
        {
            NetworkIdentity id = obj.GetComponent<NetworkIdentity>();
            return id != null ? id : obj.AddComponent<NetworkIdentity>();
        }

        /// <summary>Stops every spawned object (runtime ones destroyed, scene ones reset) and clears all server state.</summary>
        public static void Shutdown()
        {
            EngineHost.EndOfFrame -= SyncVarTracker.Check;
            foreach (NetworkIdentity id in spawned.Values.ToList())
                if (id != null) DestroyObject(id, id.sceneId == 0);
            spawned.Clear();
            handlers.Clear();
            localConnection = null;
            active = false;
            nextNetworkId = 1;
        }
    }
}
