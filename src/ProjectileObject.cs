using UnityEngine;

/// <summary>
/// A pooled projectile: flies forward until its time runs out or its DamageCollider hits an
/// entity, then goes back to the pool (inactive).
/// </summary>
public class ProjectileObject : MonoBehaviour
{
    [Header("Projectile")]
    [SerializeField] private float _projectileSpeed = 45f;
    [SerializeField] private float _projectileLifetime = 1.5f;
    private float _currentLifetime = 0f;

    void OnEnable()
    {
        _currentLifetime = 0f;
    }

    void Update()
    {
        transform.position += _projectileSpeed * Time.deltaTime * transform.forward;

        _currentLifetime += Time.deltaTime;
        if (_currentLifetime >= _projectileLifetime) { gameObject.SetActive(false); }
    }

    // Called by the DamageCollider when it hits an entity.
    public void Init_EntityCollision()
    {
        gameObject.SetActive(false);
    }
}
