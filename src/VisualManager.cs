/*
 * Lets the player switch texture filtering at runtime: F5 selects bilinear and F6 selects point.
 * Apply_FilteringMode searches every loaded Material, including ones not placed in the scene. It
 * takes the main texture of materials using any of four named shaders and sets its filter mode,
 * with anisotropic level 16.
 */
using System.Linq;
using UnityEngine;

public class VisualManager : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F5))
        {
            Apply_FilteringMode(FilterMode.Bilinear);
        }

        // F6 is checked after F5, so if both keys are pressed in the same frame, Point is the mode
        // that remains.
        if (Input.GetKeyDown(KeyCode.F6))
        {
            Apply_FilteringMode(FilterMode.Point);
        }
    }

    /// <summary>
    /// Each of the four passes scans all loaded materials again. A texture shared by several
    /// materials is set more than once, and it gets the same values each time.
    /// </summary>
    void Apply_FilteringMode(FilterMode _filterMode)
    {
        foreach (var texture in Resources.FindObjectsOfTypeAll(typeof(Material))
            .ToList()
            .Select(material => (Material)material)
            .Where(material => material.shader.name == "Unlit/ColorAdjust" && material.mainTexture != null)
            .Select(material => material.mainTexture))
        {
            texture.anisoLevel = 16;
            texture.filterMode = _filterMode;
        }

        foreach (var texture in Resources.FindObjectsOfTypeAll(typeof(Material))
            .ToList()
            .Select(material => (Material)material)
            .Where(material => material.shader.name == "Diffuse/ColorAdjust" && material.mainTexture != null)
            .Select(material => material.mainTexture))
        {
            texture.anisoLevel = 16;
            texture.filterMode = _filterMode;
        }

        foreach (var texture in Resources.FindObjectsOfTypeAll(typeof(Material))
            .ToList()
            .Select(material => (Material)material)
            .Where(material => material.shader.name == "Unlit/ColorAdjust_Cutout" && material.mainTexture != null)
            .Select(material => material.mainTexture))
        {
            texture.anisoLevel = 16;
            texture.filterMode = _filterMode;
        }

        foreach (var texture in Resources.FindObjectsOfTypeAll(typeof(Material))
            .ToList()
            .Select(material => (Material)material)
            .Where(material => material.shader.name == "Unlit/Transparent Cutout" && material.mainTexture != null)
            .Select(material => material.mainTexture))
        {
            texture.anisoLevel = 16;
            texture.filterMode = _filterMode;
        }
    }
}
