using System.Collections.Generic;
using UnityEngine;

using Mirror;

using UnityEngine.SceneManagement;

//	This is a simple creep spawner. Whereby it spawns creeps within a certain radius around itself.
public class CreepSpawner : NetworkBehaviour
{
    //Creep Spawner Variables
    [SerializeField] private int _maxCreepCapacity = 10;
    [SerializeField] private float _spawnRadius = 75.5f;
    [SerializeField] private bool _isTrigger = false;
    [SerializeField] private float _distanceDetectionRadius = 165.5f;
    [Header("Creep Spawner Parameters")]
    [SerializeField] private ScriptableCreep[] _scriptCreepsToSpawn;
    [SerializeField] private int _timeBetweenSpawns_floor;
    [SerializeField] private int _timeBetweenSpawns_ceiling;

    //Creep Management Variables
    private List<Creep> _spawnedCreeps = new List<Creep>(); //The list of the creeps that have been spawned in; includes the master creep & other various references.
    private int _currentCreepCapacity; //The amount of creeps currently existing on the server.

    /// <summary>
    /// Clears only the bookkeeping list; the creep objects themselves are not destroyed here.
    /// </summary>
    public override void OnStopServer()
    {
        base.OnStopServer();

        _spawnedCreeps.Clear();
    }

    void FixedUpdate()
    {
        //Handle Spawning
        Handle_CreepSpawnBehavior();

        //Handle Spawned Creep Behavior
        Handle_SpawnedCreeps();
    }

    /// <summary>
    /// Runs every physics step, so the spawn timer is rearmed only when no Invoke is already
    /// pending, which leaves at most one queued spawn at a time.
    /// </summary>
    [ServerCallback]
    private void Handle_CreepSpawnBehavior()
    {
        if (!NetworkServer.active) return;

        if (_scriptCreepsToSpawn.Length == 0) return;

        var _scene = gameObject.scene.GetPhysicsScene();
        // A one-slot buffer means the query only answers "is any player in range"; which player is
        // found does not matter.
        Collider[] _hitColliders = new Collider[1];
        _scene.OverlapSphere(transform.position, _distanceDetectionRadius, _hitColliders, LayerMask.GetMask("PlayerObject"), QueryTriggerInteraction.Ignore);
        if (_hitColliders[0] != null)
        {
            // Capacity is counted from the list, so dead creeps awaiting respawn still hold their
            // slot.
            if (_spawnedCreeps.Count < _maxCreepCapacity)
            {
                // The int overload of Random.Range excludes the ceiling, so the delay runs from
                // floor up to ceiling minus one seconds; equal values give exactly floor.
                int _rngTimeBetweenSpawns = Random.Range(_timeBetweenSpawns_floor, _timeBetweenSpawns_ceiling);
                if (!IsInvoking(nameof(Init_SpawnCreep)))
                    Invoke(nameof(Init_SpawnCreep), _rngTimeBetweenSpawns);
            }
        }

        // Removing at i while i advances skips every other entry, so one pass may leave creeps
        // that later steps clear while no player is near.
        if (_hitColliders[0] == null || _hitColliders == null)
        {
            //cancel invoke if there are no nearby players...
            if (IsInvoking(nameof(Init_SpawnCreep)))
                CancelInvoke(nameof(Init_SpawnCreep));
            //destroy all related objects
            for (int i = 0; i < _spawnedCreeps.Count; i++)
            {
                NetworkServer.UnSpawn(_spawnedCreeps[i].gameObject);
                Destroy(_spawnedCreeps[i]._creepObject);
                Destroy(_spawnedCreeps[i].gameObject);
                _spawnedCreeps.RemoveAt(i);
            }
        }
    }

    [ServerCallback]
    //Spawn a creep & its stuff!
    public void Init_SpawnCreep()
    {
        if (!NetworkServer.active) return;

        //Creep SubObject
        Vector3 _spawnPosition = transform.position + Random.insideUnitSphere * _spawnRadius;
        // The start is lifted above the spawner so the downward ray can find ground below bumps
        // within the radius; a point with no ground under it spawns nothing this time.
        _spawnPosition.y = transform.position.y + 12.5f;

        var _scene = gameObject.scene.GetPhysicsScene();
        if (_scene.Raycast(_spawnPosition, Vector3.down, out RaycastHit _hitR, Mathf.Infinity, LayerMask.GetMask("Ground"), QueryTriggerInteraction.UseGlobal))
        {
            //Just grab one of the creeps to spawn
            ScriptableCreep _rngScriptCreep = _scriptCreepsToSpawn[Random.Range(0, _scriptCreepsToSpawn.Length)];
            
            //Spawn Object
            GameObject _creepObject = Instantiate(AtlyssNetworkManager._current._networkObjectLibrary._creepObject);
            // Each successful spawn adds one list entry, which is what lets the capacity check cap
            // the count.
            _creepObject.transform.position = _hitR.point + Vector3.up * 3.65f; //whatever you place on the end is to avoid the creep being inside the ground.
            //Base Creep Stuff
            Creep _baseCreep = _creepObject.GetComponent<Creep>(); //Get the master creep script.
            _baseCreep._scriptCreep = _rngScriptCreep; //Assign the script creep to the master creep script for reference.
            _baseCreep._creepName = _rngScriptCreep._creepName; //Synchronize the creep's name.
            _spawnedCreeps.Add(_baseCreep); //Add the creep to the spawnedCreeps list.

            // The creep is moved into the spawner's scene before Spawn so it shares that scene's
            // physics with the spawner's raycasts and player checks.
            SceneManager.MoveGameObjectToScene(_creepObject, gameObject.scene);
            NetworkServer.Spawn(_creepObject);
        }
    }

    [ServerCallback]
    private void Handle_SpawnedCreeps()
    {
        if (!NetworkServer.active) return;

        if (_spawnedCreeps.Count <= 0) return;

        var _scene = gameObject.scene.GetPhysicsScene();
        for (int i = 0; i < _spawnedCreeps.Count; i++)
        {
            // The respawn buffer holds a dead creep in place until it clears, so the same corpse
            // is not moved again every step.
            if (_spawnedCreeps[i]._currentCreepCondition == CreepCondition.Dead && !_spawnedCreeps[i]._respawnBuffer)
            {
                //Creep SubObject
                Vector3 _spawnPosition = transform.position + Random.insideUnitSphere * _spawnRadius;
                _spawnPosition.y = transform.position.y + 12.5f;

                if (_scene.Raycast(_spawnPosition, Vector3.down, out RaycastHit _hitR, Mathf.Infinity, LayerMask.GetMask("Ground"), QueryTriggerInteraction.Ignore))
                {
                    // Spawn here...
                    _spawnedCreeps[i]._currentCreepCondition = CreepCondition.Respawning;
                    // Dead creeps are reused in place: teleported to new ground and re-run through
                    // their spawn logic rather than destroyed and spawned again.
                    _spawnedCreeps[i].transform.position = _hitR.point + Vector3.up * 3.65f; //whatever you place on the end is to avoid the creep being inside the ground.
                    _spawnedCreeps[i].BaseCreep_OnSpawn();

                }
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, _spawnRadius);
    }


}
