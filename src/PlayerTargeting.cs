using UnityEngine;
using Mirror;

/// <summary>
/// Target lock. The local player presses the target key to lock on to the nearest living creep in
/// front of it and presses it again to clear; the server's copy (_syncSelectedEntity) is what
/// skills and skill objects read.
/// </summary>
public class PlayerTargeting : NetworkBehaviour
{
    private Player _player;

    [Header("Targeting")]
    [SyncVar] public StatusEntity _syncSelectedEntity = null;
    public StatusEntity _targetedEntity = null;
    [SerializeField] private float _targetRange = 25.95f;

    void Awake()
    {
        _player = GetComponent<Player>();
    }

    void Update() => Handle_TargetControl();

    [ClientCallback]
    void Handle_TargetControl()
    {
        if (!NetworkClient.active) { return; }
        if (!isLocalPlayer) { return; }

        // A target that died drops the lock.
        if (_targetedEntity != null && _targetedEntity._currentHealth <= 0)
        {
            Set_Target(null);
        }

        if (_player._bufferingStatus || _player._inChat || _player._inUI) { return; }

        if (!Input.GetKeyDown(InputControlManager.current.target)) { return; }

        if (_targetedEntity != null)
        {
            Set_Target(null);
        }
        else
        {
            Set_Target(Find_NearestTarget());
        }
    }

    /// <summary>
    /// Nearest living creep in this player's scene, within range and in front of the player.
    /// </summary>
    StatusEntity Find_NearestTarget()
    {
        StatusEntity _nearest = null;
        float _nearestDistance = _targetRange;

        foreach (Creep _creep in FindObjectsOfType<Creep>())
        {
            StatusEntity _entity = _creep.GetComponent<StatusEntity>();
            if (!_entity || _entity._currentHealth <= 0) { continue; }
            if (_creep.gameObject.scene != gameObject.scene) { continue; }

            Vector3 _dir = _creep.transform.position - transform.position;
            if (Vector3.Dot(transform.forward, _dir) <= 0f) { continue; }

            float _distance = _dir.magnitude;
            if (_distance <= _nearestDistance)
            {
                _nearest = _entity;
                _nearestDistance = _distance;
            }
        }
        return _nearest;
    }

    void Set_Target(StatusEntity _entity)
    {
        if (_targetedEntity) { _targetedEntity._isTargeted = false; }
        _targetedEntity = _entity;
        if (_targetedEntity) { _targetedEntity._isTargeted = true; }
        Cmd_SetSelectedEntity(_entity);
    }

    [Command]
    void Cmd_SetSelectedEntity(StatusEntity _entity)
    {
        _syncSelectedEntity = _entity;
    }
}
