using UnityEngine;

/// <summary>
/// Names the map of its scene. The one the main player stands in is the HUD's zone card.
/// </summary>
public class MapInstance : MonoBehaviour
{
    public string _mapName = "";
    public ZoneType _zoneType = ZoneType.Field;

    void Update()
    {
        if (!Player._mainPlayer || !InGameUI._current) { return; }

        if (Player._mainPlayer.gameObject.scene == gameObject.scene)
        { InGameUI._current._setInstance = this; }
    }
}
