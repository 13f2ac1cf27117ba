// Stand-in for Mirror's NetworkManager in host mode: StartHost/StopHost and the virtual callbacks a game's manager overrides.
using UnityEngine;

namespace Mirror
{
    public enum NetworkManagerMode { Offline, Host }

    public class NetworkManager : MonoBehaviour
    {
        [Header("Configuration")]
        public bool dontDestroyOnLoad = true;

        [Header("Player Object")]
        public GameObject playerPrefab;

        public NetworkManagerMode mode { get; private set; }
        public bool isNetworkActive => NetworkServer.active || NetworkClient.active;

        /// <summary>
        /// Mirror's Awake also sets NetworkManager.singleton and destroys a second manager, but
        /// this one only detaches the object.
        /// </summary>
        public virtual void Awake()
        {
            if (dontDestroyOnLoad)
            {
                transform.SetParent(null);
                DontDestroyOnLoad(gameObject);
            }
        }

        /// <summary>
        /// Server active, local connection 0 made, client active and connected; then OnStartServer,
        /// scene objects spawned, OnClientConnect() (default: Ready).
        /// </summary>
        public void StartHost()
        {
            if (NetworkServer.active || NetworkClient.active) { Debug.LogWarning("StartHost: a host runs already"); return; }
            mode = NetworkManagerMode.Host;
            NetworkServer.Listen();
            NetworkServer.ReplaceHandler<ReadyMessage>(OnServerReadyMessageInternal);
            NetworkClient.ConnectHost();
            OnStartServer();
            NetworkServer.SpawnObjects();
            OnClientConnect();
        }

        public void StopHost()
        {
            StopClient();
            StopServer();
        }

        public void StopClient()
        {
            if (!NetworkClient.active) return;
            if (mode == NetworkManagerMode.Host && NetworkServer.localConnection != null) OnServerDisconnect(NetworkServer.localConnection);
            NetworkClient.Shutdown();
        }

        public void StopServer()
        {
            if (!NetworkServer.active) return;
            NetworkServer.Shutdown();
            mode = NetworkManagerMode.Offline;
        }

        void OnServerReadyMessageInternal(NetworkConnectionToClient conn, ReadyMessage msg) => OnServerReady(conn);

        // ---- server callbacks ----
        public virtual void OnServerDisconnect(NetworkConnectionToClient conn) => NetworkServer.DestroyPlayerForConnection(conn);

        public virtual void OnServerReady(NetworkConnectionToClient conn)
        {
            NetworkServer.SetClientReady(conn);
        }

        // ---- client callbacks ----
        /// <summary>Default: NetworkClient.Ready().</summary>
        public virtual void OnClientConnect()
        {
            // Mirror's default also adds a player when autoCreatePlayer is set, but this one only
            // readies the client, so nothing is spawned from playerPrefab.
            if (!NetworkClient.ready) NetworkClient.Ready();
        }

        // ---- start / stop ----
        public virtual void OnStartServer() { }
    }
}
