// Stand-in for Mirror's NetworkClient in host mode: the local client, its handlers, Ready, Send delivered at once to the server.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mirror
{
    public static class NetworkClient
    {
        public static bool active { get; internal set; }
        public static bool ready { get; internal set; }
        public static NetworkConnection connection { get; internal set; }
        public static NetworkIdentity localPlayer { get; internal set; }

        static readonly Dictionary<Type, Action<object>> handlers = new Dictionary<Type, Action<object>>();

        /// <summary>Connects the local client to the local server (host mode): both ends of connection 0 exist after this.</summary>
        public static void ConnectHost()
        {
            var toClient = new LocalConnectionToClient();
            NetworkServer.SetLocalConnection(toClient);
            connection = new LocalConnectionToServer();
            active = true;
        }

        public static void RegisterHandler<T>(Action<T> handler, bool requireAuthentication = true) where T : struct, NetworkMessage
            => handlers[typeof(T)] = msg => handler((T)msg);

        public static void ReplaceHandler<T>(Action<T> handler, bool requireAuthentication = true) where T : struct, NetworkMessage
            => RegisterHandler(handler, requireAuthentication);

        internal static void Deliver<T>(T message) where T : struct, NetworkMessage
        {
            if (!active) return;
            if (handlers.TryGetValue(typeof(T), out var handler)) handler(message);
            else Debug.LogWarning($"Unknown message {typeof(T).Name} on the client: no handler registered.");
        }

        /// <summary>Delivers the message at once to the server's handler with the local connection.</summary>
        public static void Send<T>(T message, int channelId = 0) where T : struct, NetworkMessage
        {
            if (connection == null) { Debug.LogError("Send: the client is not connected"); return; }
            connection.Send(message, channelId);
        }

        public static bool Ready()
        {
            ready = true;
            connection.isReady = true;
            connection.Send(new ReadyMessage());
            return true;
        }

        /// <summary>Stops the client side of every spawned object (OnStopClient...) and clears all client state.</summary>
        public static void Shutdown()
        {
            foreach (NetworkIdentity id in NetworkServer.spawned.Values.ToList())
                if (id != null) NetworkServer.StopClientSide(id);
            handlers.Clear();
            if (NetworkServer.localConnection != null) NetworkServer.localConnection.isReady = false;
            connection = null;
            localPlayer = null;
            active = ready = false;
        }
    }
}
