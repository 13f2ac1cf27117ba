using System;
using UnityEngine;

/// <summary>
/// Where a portal leads: a position, in the named scene when _subScene is set (empty means the
/// portal's own scene).
/// </summary>
[Serializable]
public class ScenePortalData
{
    public string _subScene = string.Empty;
    public Vector3 _spawnPosition = Vector3.zero;
}
