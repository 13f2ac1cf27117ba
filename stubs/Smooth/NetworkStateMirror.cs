// Stand-in for Smooth Sync's NetworkStateMirror: the message carrying one object's synced transform state.
using Mirror;
using UnityEngine;

namespace Smooth
{
    public struct NetworkStateMirror : NetworkMessage
    {
        public uint netID;
        public Vector3 position;
        public Quaternion rotation;
    }
}
