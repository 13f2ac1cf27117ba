/*
 * Mirror network message carrying two arrays of Vector3, one for positions and one for rotations.
 */
using Mirror;
using UnityEngine;

public struct MoveObjectUpdateMessage : NetworkMessage
{
    public Vector3[] _positions;
    public Vector3[] _rotations;
}
