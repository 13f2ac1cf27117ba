using System;
using UnityEngine;

/// <summary>
/// Network prefabs the server instantiates and spawns.
/// </summary>
[Serializable]
public class NetworkObjectLibrary
{
    public GameObject _creepObject;
    public GameObject _itemObject;
}
