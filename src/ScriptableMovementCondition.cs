/*
 * Condition that changes a player's movement while active. Init changes animation speed on any
 * instance and move speed on the server only. End passes the same values negated. Dead targets and
 * non-player targets are left alone.
 */
using UnityEngine;
using Mirror;

[CreateAssetMenu(fileName = "movementCondition_", menuName = "ScriptableObjects/Buffs and Conditions/Movement Condition", order = 1)]
public class ScriptableMovementCondition : ScriptableCondition
{
    [Header("Movement Condition")]
    public float _changeMoveSpeed;
    public float _changeGravityMultiplier;
    public bool _freezeGravity = false;
    public float _movAnimSpeedMultiplier = 0.45f;

    public override void Init_ConditionEffect(StatusEntity _targetEntity)
    {
        if (_targetEntity._currentHealth <= 0)
            return;

        if (_targetEntity._isPlayer)
        {
            var playerMove = _targetEntity.GetComponent<PlayerMove>();
            var playerVisual = _targetEntity.GetComponent<PlayerVisual>();

            playerVisual.Change_MovAnimSpeed(_movAnimSpeedMultiplier);

            // The move speed change runs only on the server instance; the animation change above
            // runs wherever Init is called.
            if (playerMove.isServer)
            {
                playerMove.Change_MoveSpeed(_changeMoveSpeed);
            }
        }
    }

    public override void End_ConditionEffect(StatusEntity _targetEntity)
    {
        if (_targetEntity._currentHealth <= 0)
            return;

        if (_targetEntity._isPlayer)
        {
            var playerMove = _targetEntity.GetComponent<PlayerMove>();
            var playerVisual = _targetEntity.GetComponent<PlayerVisual>();

            // End passes the negation of each value Init passed, so the pair cancels out if the
            // Change_ methods add their argument, for example 0.45 followed by -0.45.
            playerVisual.Change_MovAnimSpeed(-_movAnimSpeedMultiplier);

            if (playerMove.isServer)
            {
                playerMove.Change_MoveSpeed(-_changeMoveSpeed);
            }
        }
    }
}
