/*
 * Base for creep behaviours that sit under a Creep and copy its scriptable data on Awake.
 * Subclasses fill in the six event hooks. It disables itself off the server and ends knockbacks
 * with an animation crossfade.
 */
using UnityEngine;

//	This is the core class of the behavior system, where it deals with creep & boss behavior.
public abstract class CreepBehavior : MonoBehaviour
{
    [HideInInspector] public Creep _baseCreep;
    [HideInInspector] public ScriptableCreep _scriptCreep;
    public float _knockbackBuffer = 0f;

    private bool _isKnockedBack = false;
    public abstract void Behavior_OnSpawn();
    public abstract void Behavior_OnAggro();
    public abstract void Behavior_OnAttack();
    public abstract void Behavior_OnHurt();
    public abstract void Behavior_OnDeath();
    public abstract void Reset_Behavior();

    public virtual void Awake()
    {
        _baseCreep = GetComponentInParent<Creep>();
        _scriptCreep = _baseCreep._scriptCreep;

        if (!_baseCreep.isServer) enabled = false;
    }

    public virtual void Update()
    {
        // The buffer drains only on frames when the ground check passes, so time in the air does
        // not count. Once a drained buffer reaches zero, layer 2 fades to Empty and the flag
        // clears; a buffer that never drains triggers nothing.
        if (_knockbackBuffer > 0f)
        {
            if (_baseCreep._pathFindCtrl.RayGroundCheck())
            {
                _isKnockedBack = true;
                _knockbackBuffer -= Time.deltaTime;
            }
        }

        if (_knockbackBuffer <= 0f && _isKnockedBack)
        {
            _baseCreep.Rpc_CrossFadeAnim("Empty", 0.085f, 2);
            _knockbackBuffer = 0f;
            _isKnockedBack = false;
        }
    }
}
