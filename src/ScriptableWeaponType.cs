/*
 * Weapon type asset grouping settings shared by weapons of one kind: combat category, damage
 * weight, shield permission, sheathed and unsheathed display indices, sheathe, unsheathe and swing
 * sounds, standard attack timing and hitbox, jump-attack hitbox, damage repeat and forces, and
 * animation clip names. It holds data only, and its fields have no range limits.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "weaponType_", menuName = "ScriptableObjects/Game Logic/Weapon Type", order = 0)]
public class ScriptableWeaponType : ScriptableObject
{
    [Header("Scriptable Weapon Type")]
    public string _weaponTypeName = "New WeaponType";
    public Sprite _weaponTypeIcon = null;
    public WeaponCombatType _combatType = WeaponCombatType.Melee;
    public DamageWeight _damageWeight = DamageWeight.Medium;
    public bool _allowShield;
    public int _weaponDisplaySheathedIndex;
    public int _weaponDisplayUnsheathedIndex;

    [Header("Weapon Type Audio")]
    public AudioClip _sheatheSfx;
    public AudioClip _unsheatheSfx;
    public AudioClip _swingSfx;

    [Header("Standard Attacking")]
    public float _attackActionBuffer = 1.25f;
    public float _attackSwingCooldown = 0.8f;
    public float _maxComboResetBuffer = 1.35f;
    /// <summary>
    /// Scale and time here describe the standard attack hitbox; jump attacks use their own pair of
    /// settings below.
    /// </summary>
    [Space] public Vector3 _hitboxScale = Vector3.one;
    public float _hitboxTime = 0.15f;

    [Header("Melee - Jump Attacking")]
    public Vector3 _jumpAtkHitboxScale = Vector3.one;
    public float _jumpAtkHitboxTime = 1.25f;
    /// <summary>
    /// _persistantDamageRate belongs with this flag, and both are plain values that this class
    /// never reads.
    /// </summary>
    public bool _jumpAtkPersistantDamage = true;
    public float _persistantDamageRate = 0.12f;
    [Space] public float _JumpAttackJumpForce = 5f;
    public float _JumpAttackFowardForce = 25f;
    public float _JumpAttackJumpGravityMultiply = 50f;


    [Header("Animation Clip Params")]
    public string _weaponTypeSheatheClipHandle = "Hold_typeName";
    public string _weaponTypeUnsheatheClipHandle = "PutAway_typeName";
    public string _weaponTypeAttackClipHandle = "typeName_atk";
    public string _weaponTypeJumpAttackClipHandle = "typeName_jumpAtk";
    public string _weaponTypeJumpLandClipHandle = "typeName_jumpLand";
    public string _weaponTypeChargeHandle = "typeName_charge";
    public float _smoothBetweenClips = 0f;
}
