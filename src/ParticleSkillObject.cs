using UnityEngine;
using Mirror;
using TMPro;

/// <summary>
/// Has no behaviour of its own; both callbacks are empty.
/// </summary>
public class ParticleSkillObject : MonoBehaviour
{
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
