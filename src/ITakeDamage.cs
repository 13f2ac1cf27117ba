/// <summary>
/// Contract for anything that accepts a DamageStruct through TakeDamage.
/// </summary>
public interface ITakeDamage
{
    void TakeDamage(DamageStruct _damage);
}
