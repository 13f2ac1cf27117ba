// Stand-in for Mirror's NetworkTransform: in host mode it only offers the teleport RPC, which sets the transform.
using UnityEngine;

namespace Mirror
{
    public class NetworkTransform : NetworkBehaviour
    {
        public Transform target;

        Transform Target => target != null ? target : transform;

        [ClientRpc]
        public void RpcTeleport(Vector3 destination, Quaternion rotation)
        {
            Target.position = destination;
            Target.rotation = rotation;
        }
    }
}
