using System;
using UnityEngine;

/// <summary>
/// Display objects of one equip kind on the race model (e.g. helms, picked by _helmIndex).
/// </summary>
[Serializable]
public class EquipDisplayArray
{
    public GameObject[] _displayArray = new GameObject[0];
}
