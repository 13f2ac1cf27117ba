/*
 * Tracks how many damage hits an object has taken and shows a matching visual stage on every peer.
 * A server-side trigger with a DamageCollider, or a direct call to Init_TakeHit, raises the synced
 * _currentHit, then broadcasts Rpc_BreakEffect to play a particle effect and sound. The SyncVar
 * hook swaps the visuals, and Update turns off the breakable collider once the count reaches
 * _maxHits.
 */
using UnityEngine;
using Mirror;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Rigidbody))]
public class BreakableObject : NetworkBehaviour
{
    #region INSPECTOR
    [Header("Breakable Object")]
    [SerializeField][Range(1,5)]
    int _maxHits = 1;
    /// <summary>
    /// Only the server changes this count; peers receive it through the SyncVar, and the hook picks
    /// the visual stage from its new value.
    /// </summary>
    [SyncVar(hook = nameof(OnBreakableHealthChange))]
    public int _currentHit;
    [SerializeField]
    GameObject[] _objectVisualObjects = new GameObject[1];
    [SerializeField]
    ParticleSystem _breakEffect = null;
    [SerializeField]
    Collider _breakableCollider = null;
    #endregion

    AudioSource _aSrc = null;

    void Awake()
    {
        _aSrc = GetComponent<AudioSource>();
    }

    void OnBreakableHealthChange(int _oldInt, int _newInt)
    {
        // Every visual is hidden first, so exactly one stage stays active after the change.
        for (int i = 0; i < _objectVisualObjects.Length; i++)
        {
            _objectVisualObjects[i].SetActive(false);
        }

        // One visual per hit count; with fewer visuals than _maxHits + 1 the last one stays.
        _objectVisualObjects[Mathf.Min(_newInt, _objectVisualObjects.Length - 1)].SetActive(true);
    }

    void Update()
    {
        // This runs on every peer because _currentHit is synced, so the breakable collider is
        // disabled everywhere once the object is broken.
        if (_currentHit >= _maxHits)
        {
            _breakableCollider.enabled = false;
        }
    }

    #region COLLIDER PROC
    [ServerCallback]
    void OnTriggerEnter(Collider other)
    {
        if (!NetworkServer.active) { return; }

        // Hits past _maxHits are ignored, so the count never goes beyond it through this trigger.
        if (_currentHit >= _maxHits) { return; }
        if (other.GetComponent<DamageCollider>())
        {
            Init_TakeHit(other.gameObject.transform.forward);
        }
    }
    #endregion

    [ServerCallback]
    public void Init_TakeHit(Vector3 _hitDirection)
    {
        // DamageCollider also calls this from particle hits on any peer; the guard keeps the count
        // changing only on the server.
        if (!NetworkServer.active) { return; }
        _currentHit += 1;
        Rpc_BreakEffect(_hitDirection);
    }

    #region RPCS
    /// <summary>
    /// Rpc fired from server code to all clients to play sound and effect.
    /// </summary>
    [ClientRpc]
    void Rpc_BreakEffect(Vector3 _hitDirection)
    {
        // The effect is turned to face along the hit direction, which is the attacker's forward
        // vector.
        _breakEffect.transform.localRotation = Quaternion.LookRotation(_hitDirection);
        _breakEffect.Play();

        //Vary the pitch in sound
        _aSrc.pitch = Random.Range(0.9825f, 1.095f);
        _aSrc.Play();
    }
    #endregion
}
