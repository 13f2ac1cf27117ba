using UnityEngine;

/// <summary>
/// A weapon: its type gives the clips and combat type, projectiles and forces are read per swing
/// state, the charge interval paces a magic weapon's charge levels.
/// </summary>
[CreateAssetMenu(fileName = "weapon_", menuName = "ScriptableObjects/Items/Weapon", order = 1)]
public class ScriptableWeapon : ScriptableEquipment
{
    [Header("Weapon")]
    public ScriptableWeaponType weaponType = null;
    public ScriptableCombatElement _combatElement = null;
    public GameObject[] _weaponProjectiles = new GameObject[0];
    public float[] _weaponForces = new float[0];
    public float _chargeInterval = 0.5f;
}
