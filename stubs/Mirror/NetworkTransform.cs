// Stand-in for Mirror's NetworkTransform: in host mode it only offers the teleport RPC, which sets the transform.
using UnityEngine;

namespace Mirror
{
    public class NetworkTransform : NetworkBehaviour
    {
        [ClientRpc]
        public void RpcTeleport(Vector3 destination, Quaternion rotation)
        {
            transform.position = destination;
            transform.rotation = rotation;
        }
    }
}
