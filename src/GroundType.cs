using UnityEngine;

/// <summary>
/// Marks a ground collider with the material its footsteps sound and look like.
/// </summary>
public class GroundType : MonoBehaviour
{
    public GroundMaterial groundMaterial = GroundMaterial.Basic;
}
