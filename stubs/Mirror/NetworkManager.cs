// Stand-in for Mirror's NetworkManager in host mode: StartHost/StopHost and the virtual callbacks a game's manager overrides.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mirror
{
    public enum NetworkManagerMode { Offline, Host }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton { get; internal set; }

        [Header("Configuration")]
        public bool dontDestroyOnLoad = true;

        [Header("Player Object")]
        public GameObject playerPrefab;
        public bool autoCreatePlayer = true;
        public List<GameObject> spawnPrefabs = new List<GameObject>();

        public NetworkManagerMode mode { get; private set; }
        public bool isNetworkActive => NetworkServer.active || NetworkClient.active;

        public virtual void Awake()
        {
            singleton = this;
            if (dontDestroyOnLoad)
            {
                transform.SetParent(null);
                DontDestroyOnLoad(gameObject);
            }
        }

        public virtual void Start() { }
        public virtual void Update() { }
        public virtual void LateUpdate() { }
        public virtual void OnDestroy() { if (singleton == this) singleton = null; }

        /// <summary>
        /// Server active, local connection 0 made, client active and connected; then OnStartServer, OnStartHost,
        /// scene objects spawned, OnStartClient, OnServerConnect(conn), OnClientConnect() (default: Ready and AddPlayer).
        /// </summary>
        public void StartHost()
        {
            if (NetworkServer.active || NetworkClient.active) { Debug.LogWarning("Server or Client already started."); return; }
            mode = NetworkManagerMode.Host;
            NetworkServer.Listen();
            NetworkServer.ReplaceHandler<ReadyMessage>(OnServerReadyMessageInternal);
            NetworkServer.ReplaceHandler<AddPlayerMessage>(OnServerAddPlayerInternal);
            NetworkClient.ConnectHost();
            OnStartServer();
            OnStartHost();
            NetworkServer.SpawnObjects();
            OnStartClient();
            OnServerConnect(NetworkServer.localConnection);
            OnClientConnect();
        }

        public void StopHost()
        {
            OnStopHost();
            StopClient();
            StopServer();
        }

        public void StopClient()
        {
            if (!NetworkClient.active) return;
            if (mode == NetworkManagerMode.Host && NetworkServer.localConnection != null) OnServerDisconnect(NetworkServer.localConnection);
            OnClientDisconnect();
            OnStopClient();
            NetworkClient.Shutdown();
        }

        public void StopServer()
        {
            if (!NetworkServer.active) return;
            OnStopServer();
            NetworkServer.Shutdown();
            mode = NetworkManagerMode.Offline;
        }

        void OnServerReadyMessageInternal(NetworkConnectionToClient conn, ReadyMessage msg) => OnServerReady(conn);

        void OnServerAddPlayerInternal(NetworkConnectionToClient conn, AddPlayerMessage msg)
        {
            if (autoCreatePlayer && playerPrefab == null) { Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object."); return; }
            if (conn.identity != null) { Debug.LogError("There is already a player for this connection."); return; }
            OnServerAddPlayer(conn);
        }

        // ---- server callbacks ----
        public virtual void OnServerConnect(NetworkConnectionToClient conn) { }

        public virtual void OnServerDisconnect(NetworkConnectionToClient conn) => NetworkServer.DestroyPlayerForConnection(conn);

        public virtual void OnServerReady(NetworkConnectionToClient conn)
        {
            if (conn.identity == null) Debug.Log("Ready with no player object");
            NetworkServer.SetClientReady(conn);
        }

        /// <summary>Default: instantiate playerPrefab and AddPlayerForConnection.</summary>
        public virtual void OnServerAddPlayer(NetworkConnectionToClient conn)
        {
            GameObject player = Instantiate(playerPrefab);
            player.name = $"{playerPrefab.name} [connId={conn.connectionId}]";
            NetworkServer.AddPlayerForConnection(conn, player);
        }

        // ---- client callbacks ----
        /// <summary>Default: NetworkClient.Ready() and, with autoCreatePlayer, NetworkClient.AddPlayer().</summary>
        public virtual void OnClientConnect()
        {
            if (!NetworkClient.ready) NetworkClient.Ready();
            if (autoCreatePlayer) NetworkClient.AddPlayer();
        }

        public virtual void OnClientDisconnect() { }

        // ---- start / stop ----
        public virtual void OnStartServer() { }
        public virtual void OnStopServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStopClient() { }
        public virtual void OnStartHost() { }
        public virtual void OnStopHost() { }
    }
}
