/*
 * Base behaviour for spawned skill objects: on each enable it starts a dissipation timer, optional
 * interval spawning of pool objects, and optional aiming at the owning player's selected target.
 * Subclasses supply Init_Collide and can call Init_DissipateObject to end the object early. Pool
 * objects come from PoolManager._current by prefab name and are placed at this object's position
 * and rotation. The object ends by deactivating itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using TMPro;

public abstract class SkillObject : MonoBehaviour
{
    [Header("Object Params")]
    public int abilityPotency = 0;
    [SerializeField] private float timeToDissipate = 1.45f;

    [Header("Object Collisions")]
    [SerializeField] private float overlapSphere_wallDetectRadius = 1.5f;
    [SerializeField] private float overlapSphere_groundDetectRadius = 1.5f;
    [SerializeField] private float overlapSphere_applyUpwardsForce = 0f;

    [SerializeField] private bool overlapSphere_stopOnGroundCollide = true;
    [SerializeField] private bool overlapSphere_stopOnWallCollide = true;

    public bool dissipateOnCollide = false;
    public bool stopOnEntityCollide = true;

    [Header("Object Targeting")]
    [SerializeField] private bool lookAtSyncTarget = false;
    [SerializeField] private bool alwaysLookAtSyncTarget = false;

    [Header("Object Spawning")]
    public GameObject objectSpawn_OnDissipate = null;
    public GameObject objectSpawn_OnCollide = null;
    [SerializeField, Space] private GameObject objectSpawn_interval = null;
    [SerializeField] private int spawnIntervals = 0;
    [SerializeField] private float spawnIntervalRate = 0.45f;

    [Header("Buff Output")]
    public ScriptableCondition[] _conditionOutputs = new ScriptableCondition[1];

    /// <summary>
    /// These owner references are read as Unity booleans: _isPlayer enables the target lookup, and
    /// _isCreep enables collisions with players in OnTriggerEnter.
    /// </summary>
    public Player _isPlayer;
    public Creep _isCreep;
    public bool wallCollide;
    public bool isCollided;
    private Transform target;

    public abstract void Init_Collide();
    public virtual void OnEnable()
    {
        if (timeToDissipate > 0f)
        {
            Init_DissipateObject(timeToDissipate);
        }

        if (objectSpawn_interval != null)
        {
            StartCoroutine(SpawnObject_Interval());
        }

        if (lookAtSyncTarget)
        {
            StartCoroutine(Init_LookAtTarget());
        }
    }
    private IEnumerator Init_LookAtTarget()
    {
        // Clearing target first keeps an enabled-again object from aiming at an earlier target
        // during the 0.15 second wait.
        target = null;

        yield return new WaitForSeconds(0.15f);

        if (!lookAtSyncTarget)
            yield break;

        if (_isPlayer)
        {
            PlayerTargeting pTarget = _isPlayer.GetComponent<PlayerTargeting>();

            if (pTarget._syncSelectedEntity)
            {
                target = pTarget._syncSelectedEntity.transform;
            }
        }

        if (alwaysLookAtSyncTarget)
        {
            // The loop ends when the target is destroyed, since Unity objects then compare as
            // false; the aim point sits 3.5 units above the target's origin.
            while (target)
            {
                Vector3 targetPosition = new Vector3(target.position.x, (target.position.y + 3.5f), target.position.z);
                transform.LookAt(targetPosition);
                yield return null;
            }
        }
        else
        {
            if (target)
            {
                Vector3 targetPosition = new Vector3(target.position.x, (target.position.y + 3.5f), target.position.z);
                transform.LookAt(targetPosition);
            }
        }
    }

    public void Init_DissipateObject(float time)
    {
        // The named stop and start let a new call replace a running timer, so a collision that
        // calls this with 0 overrides the timer started in OnEnable.
        StopCoroutine("DissipateObject");
        StartCoroutine("DissipateObject", time);
    }
    private IEnumerator DissipateObject(float time)
    {
        yield return new WaitForSeconds(time);

        if (objectSpawn_OnDissipate != null)
        {
            GameObject spawnedObject = PoolManager._current.RequestObject(objectSpawn_OnDissipate.name, 0f);
            spawnedObject.transform.position = transform.position;
            spawnedObject.transform.rotation = transform.rotation;
        }

        gameObject.SetActive(false);
    }
    private IEnumerator SpawnObject_Interval()
    {
        int currentInterval = 0;
        currentInterval = spawnIntervals;

        yield return new WaitForSeconds(0.25f);
        // The do-while spawns at least once, even when spawnIntervals is 0; with 3 and the default
        // 0.45 rate, spawns happen at 0.25, 0.70 and 1.15 seconds after enabling, before the
        // default 1.45 second dissipation.
        do
        {
            GameObject spawnedObject = PoolManager._current.RequestObject(objectSpawn_interval.name, 0f);
            spawnedObject.transform.position = transform.position;
            spawnedObject.transform.rotation = transform.rotation;

            yield return new WaitForSeconds(spawnIntervalRate);
            currentInterval--;
        } while (currentInterval > 0);
    }
    private void OnTriggerEnter(Collider other)
    {
        if (isCollided)
            return;
        // Only creep-owned objects react to players here; player-owned objects never collide
        // through this trigger.
        if (!stopOnEntityCollide)
            return;

        //Creep hit a Player
        if (_isCreep)
            if (other.gameObject.GetComponent<Player>())
            {
                Init_Collide();
            }
    }
}
