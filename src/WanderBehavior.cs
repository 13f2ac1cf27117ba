using Mirror;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Roams the creature on the server by pointing the path finder at a detached marker that is moved
/// to random ground points on a random timer.
/// </summary>
[RequireComponent(typeof(RaycastPathFinder))]
public class WanderBehavior : NetworkBehaviour
{
    RaycastPathFinder _pathFindCtrl = null;
    Transform _wanderPositionTarget;

    [Header("Wandering Behavior")]
    public float _wanderingRadius = 7.5f; //radius for generating random wandering points outside of the aggro/target area
    public float _wanderResetFloor = 2.5f; //the lowest rng value before generating a new wandering position
    public float _wanderResetCeiling = 12.85f; //the highest rng before generating a new wandering position

    float _wanderResetTimer;
    float _currentWanderResetTimer = 0;

    public bool _disableWanderBehavior = false;

    void Awake()
    {
        _pathFindCtrl = GetComponent<RaycastPathFinder>();
    }

    void Update()
    {
        Handle_WanderingBehavior();
    }

    [ServerCallback]
    void Handle_WanderingBehavior()
    {
        if (_disableWanderBehavior)
            return;

        // Any target carrying a NetworkIdentity is treated as a real target, so wandering stops
        // while one is set.
        if (_pathFindCtrl._target)
        {
            if (_pathFindCtrl._target.GetComponent<NetworkIdentity>())
                return;
        }

        // The marker is created lazily on the first server update and lives as a child until the
        // first wander point detaches it.
        if (_wanderPositionTarget == null)
        {
            var wanderPositionTarget = new GameObject($"[netID: {GetComponent<NetworkIdentity>().netId}] _wanderPositioner");
            wanderPositionTarget.transform.SetParent(transform); //set as child to self
            wanderPositionTarget.transform.localPosition = Vector3.zero;
            _wanderPositionTarget = wanderPositionTarget.transform;
        }

        _currentWanderResetTimer += Time.deltaTime;
        // The timer starts at zero, so the first wander point is picked on the first update.
        if (_currentWanderResetTimer >= _wanderResetTimer)
        {
            New_WanderPosition();
            // Each new wait is drawn between floor and ceiling, e.g. between 2.5 and 12.85 seconds
            // with the defaults.
            _wanderResetTimer = Random.Range(_wanderResetFloor, _wanderResetCeiling);
            _currentWanderResetTimer = 0;
        }
    }

    [ServerCallback]
    void New_WanderPosition()
    {
        PhysicsScene physScene = gameObject.scene.GetPhysicsScene();

        var wanderPosition = RandomNavSphere(transform.position, _wanderingRadius, LayerMask.GetMask("Default", "Ground"));

        _pathFindCtrl._target = _wanderPositionTarget;
        // Detached so the marker stays put while the creature walks toward it.
        _wanderPositionTarget.SetParent(null); //unparent

        // RELOCATION METHOD USING SPHERE OVERLAP
        Collider[] intersecting = new Collider[1];
        Vector3 currentPosCheck = wanderPosition;
        currentPosCheck.y += 3.5f; //higher offset from the ground
        physScene.OverlapSphere(currentPosCheck, 0.15f, intersecting, LayerMask.GetMask("Default", "Ground"), QueryTriggerInteraction.Collide);
        // The point is only accepted when nothing overlaps a small sphere 3.5 units up; otherwise
        // the marker keeps its previous position.
        if (intersecting[0] == null)
            _wanderPositionTarget.position = wanderPosition;
    }

    [ServerCallback]
    Vector3 RandomNavSphere(Vector3 origin, float dist, int layermask)
    {
        PhysicsScene physScene = gameObject.scene.GetPhysicsScene();

        // The y component is dropped, so the sample is a point in a horizontal disc of radius
        // dist.
        Vector3 randPosition = Random.insideUnitSphere * dist;
        randPosition.y = 0;
        randPosition += origin + (Vector3.up * 35.85f);
        // This overwrites the height added on the previous line, so the ray starts 1.25 above the
        // creature's feet and finds ground below that height.
        randPosition.y = origin.y + 1.25f; //offset for navmeshes not on the ground?

        RaycastHit hit;
        if (physScene.Raycast(randPosition, Vector3.down, out hit, Mathf.Infinity, layermask))
        {
            return hit.point;
        }

        // With no hit the creature's own position is used, so it wanders in place.
        return transform.position;
    }

    void OnDestroy()
    {
        // The marker is unparented once wandering begins, so it is not destroyed with this object
        // and must be removed here.
        if (_wanderPositionTarget != null)
        {
            Destroy(_wanderPositionTarget.gameObject);
        }
    }
}
