// Stand-in for Mirror's connections: in host mode only the local connection exists and Send delivers at once in process.
using System.Collections.Generic;

namespace Mirror
{
    public abstract class NetworkConnection
    {
        public readonly int connectionId;
        public bool isReady;
        public NetworkIdentity identity { get; internal set; }
        public readonly HashSet<NetworkIdentity> owned = new HashSet<NetworkIdentity>();

        protected NetworkConnection(int connectionId) { this.connectionId = connectionId; }

        public abstract void Send<T>(T message, int channelId = 0) where T : struct, NetworkMessage;

        public override string ToString() => $"connection({connectionId})";
    }

    /// <summary>Server side of a client's connection; Send reaches the local client's handlers.</summary>
    public class NetworkConnectionToClient : NetworkConnection
    {
        public NetworkConnectionToClient(int connectionId) : base(connectionId) { }

        public override void Send<T>(T message, int channelId = 0) => NetworkClient.Deliver(message);
    }

    public class LocalConnectionToClient : NetworkConnectionToClient
    {
        public LocalConnectionToClient() : base(0) { }
    }

    /// <summary>Client side of the connection; Send reaches the server's handlers with the local connection.</summary>
    public class NetworkConnectionToServer : NetworkConnection
    {
        public NetworkConnectionToServer() : base(0) { }

        public override void Send<T>(T message, int channelId = 0) => NetworkServer.Deliver(NetworkServer.localConnection, message);
    }

    public class LocalConnectionToServer : NetworkConnectionToServer { }
}
