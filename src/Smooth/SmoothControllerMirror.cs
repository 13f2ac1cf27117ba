/*
 * Polls each frame and, once networking becomes active, registers SmoothSyncMirror.HandleSync for
 * NetworkStateMirror messages on both the server and the client.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using Mirror;

namespace Smooth
{
    public class SmoothControllerMirror : MonoBehaviour
    {
        public static bool isHandlerRegistered = false;

        void Update()
        {
            if ((NetworkServer.active || NetworkClient.active) && !isHandlerRegistered)
            {
                RegisterHandlers();
            }

            // Clearing the shared static flag when both sides stop lets the next session register
            // the handlers again.
            if (!NetworkServer.active && !NetworkClient.active && isHandlerRegistered)
            {
                isHandlerRegistered = false;
            }
        }

        public static void RegisterHandlers()
        {
            NetworkServer.ReplaceHandler<NetworkStateMirror>(SmoothSyncMirror.HandleSync, true);
            NetworkClient.ReplaceHandler<NetworkStateMirror>(SmoothSyncMirror.HandleSync, true);

            isHandlerRegistered = true;
        }
    }
}
