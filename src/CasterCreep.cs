/*
 * Gives every creep behaviour hook an empty body, so a creep using it does nothing on spawn,
 * aggro, attack, hurt, death or reset.
 */
using UnityEngine;

public class CasterCreep : CreepBehavior
{
    public override void Behavior_OnSpawn() { }
    public override void Behavior_OnAggro() { }
    public override void Behavior_OnAttack() { }
    public override void Behavior_OnHurt() { }
    public override void Behavior_OnDeath() { }
    public override void Reset_Behavior() { }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
