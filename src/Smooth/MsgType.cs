/*
 * Holds two static short message ids, one for each direction of Smooth sync traffic.
 */
using UnityEngine;

namespace Smooth
{
    public class MsgType
    {
        public static short SmoothSyncFromServerToNonOwners = 32765;
        public static short SmoothSyncFromOwnerToServer = 32766;
    }
}
