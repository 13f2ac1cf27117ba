using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//	This is a simple jumping behavior, whereby they jump at the player that is tagged for combat.
public class JumperCreep : CreepBehavior
{
    [Header("Jumping Attacking Creep")]
    [SerializeField] private SphereCollider _creepJumpAttackCollider = null;
    [SerializeField] private int _chanceToJumpAtTarget = 0;
    [SerializeField] private float _jumpAtTargetForce = 12.5f;
    [SerializeField] private float _jumpAtTargetForwardForce = 9.5f;
    private bool _isJumpAttacking = false;

    [Header("Jump Attack Cooldown")]
    [SerializeField] private float _jumpAtTargetCooldown_time;
    [SerializeField] private float _jumpAtTargetCooldown_range;
    private float _currentCooldownRate = 0f;

    /// <summary>
    /// Makes sure the jump hitbox starts off and the body collider starts on after every spawn or
    /// respawn.
    /// </summary>
    public override void Behavior_OnSpawn()
    {
        if (_baseCreep.isServer)
        {
            _baseCreep._creepSubCollider.enabled = true;
            _creepJumpAttackCollider.enabled = false;
        }
    }

    public override void Behavior_OnAggro()
    {

    }

    public override void Behavior_OnAttack()
    {
        if (!_baseCreep.isServer) return;

        //Basic AI 
        if (_baseCreep._currentCreepCondition == CreepCondition.Dead) return;
        if (_knockbackBuffer > 0f) return;
        
        // Launch velocity is set directly: forward force along the facing and a fixed upward part,
        // replacing any current motion.
        _baseCreep.Server_CrossFadeAnim("JumpAttack", 0.1f, 1);

        //instant jump at 
        Vector3 _forwardJump = transform.forward * _jumpAtTargetForwardForce;
        _forwardJump.y = _jumpAtTargetForce;
        _baseCreep._creepRB.velocity = _forwardJump;
        _baseCreep._pathFindCtrl._disablePathing = false;
        // Next jump waits the base cooldown plus up to the range, e.g. 2 + 0..1.5 gives 2 to 3.5
        // s.
        _currentCooldownRate = _jumpAtTargetCooldown_time + Random.Range(0f, _jumpAtTargetCooldown_range);
        // Only one pending reset may run, so a new jump restarts the 0.85 s timer.
        StopAllCoroutines();
        StartCoroutine(Init_ResetBehavior(0.85f));
    }

    public override void Behavior_OnHurt()
    {
        if (!_baseCreep.isServer) return;

        if (_baseCreep._currentCreepCondition == CreepCondition.Dead) return;

        if (_baseCreep._playerTagged)
        {
            Vector3 _TrackPlayer = _baseCreep._playerTagged.gameObject.transform.position - transform.position;
            _TrackPlayer.y = 0f;
            // Aims at the attacker so a later jump heads toward them.
            _baseCreep._pathFindCtrl._target = _baseCreep._playerTagged.transform; //set target to player so that the jumping will be accurate to them!
            transform.rotation = Quaternion.LookRotation(_TrackPlayer);
        }
    }

    public override void Behavior_OnDeath()
    {
        if (!_baseCreep.isServer) return;

       StopAllCoroutines();
       Reset_Behavior();
    }

    /// <summary>
    /// Dead creeps are left as they are, so a reset that arrives after death does not turn the
    /// collider or pathing back on.
    /// </summary>
    public override void Reset_Behavior()
    {
        if (_baseCreep._currentCreepCondition == CreepCondition.Dead) return;

        _baseCreep._creepSubCollider.enabled = true;
        _isJumpAttacking = false;
        // At least a short cooldown after each reset keeps a jump from starting at once; a longer
        // one drawn at the launch stays.
        _currentCooldownRate = Mathf.Max(_currentCooldownRate, 1f);
        _baseCreep._pathFindCtrl.Disable_Pathfinding(0.95f);
        _baseCreep.Server_CrossFadeAnim("Empty", 0f, 1);
    }

    //We utilize fixedUpdate here instead of update because it is ideal.
    public void FixedUpdate()
    {
        Handle_JumpAtTarget();
    }

    private void Handle_JumpAtTarget()
    {
        if (!_baseCreep.isServer) return;

        //We want to make sure that we reached our destination before jumping at the target!
        if (!_baseCreep._pathFindCtrl._isStoppedAndNearTarget) return;

        if (_knockbackBuffer > 0f) return;

        //Check for a target first. if no target, then do nothing!
        if (!_baseCreep._targetedNetObj) return;

        //If chance to jump attack is zero, then don't even run this code..
        if (_chanceToJumpAtTarget <= 0) return;

        if (_isJumpAttacking) return;

        // The cooldown counts down only while every gate above passes, so it pauses during
        // knockback or while moving.
        if (_currentCooldownRate > 0) _currentCooldownRate -= Time.deltaTime;

        if (_currentCooldownRate <= 0)
        {
            // Values 0 to 100 inclusive; a chance of 100 always passes and 50 passes 51 times in
            // 101.
            int _rateChance = Random.Range(0, 101);
            if (_rateChance <= _chanceToJumpAtTarget)
            {
                Init_JumpAttack();
            }
        }
    }

    private void Init_JumpAttack()
    {
        //We want to pre-check to see if the creep is NOT dead. Because even in the server, a rapid shifting creep condition raises the risk for a jump attack if still enabled!
        if (_baseCreep._currentCreepCondition == CreepCondition.Dead) return;

        if (_knockbackBuffer > 0f) return;

        // Starts the wind-up only; the launch is Behavior_OnAttack, which this code does not call
        // itself.
        _isJumpAttacking = true;
        _baseCreep._pathFindCtrl._disablePathing = true;
        _baseCreep._creepSubCollider.enabled = false;

        _baseCreep.Server_CrossFadeAnim("InitJumpAttack", 0.12f, 1);
    }

    private IEnumerator Init_ResetBehavior(float _timer)
    {
        yield return new WaitForSeconds(_timer);
        Reset_Behavior();
    }
}
