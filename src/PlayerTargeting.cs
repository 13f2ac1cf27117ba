using UnityEngine;
using Mirror;

/// <summary>
/// The player's target: _syncSelectedEntity is what skills and skill objects read,
/// _targetedEntity the locked target that stops the player turning with its movement.
/// </summary>
public class PlayerTargeting : NetworkBehaviour
{
    [Header("Targeting")]
    [SyncVar] public StatusEntity _syncSelectedEntity = null;
    public StatusEntity _targetedEntity = null;
}
