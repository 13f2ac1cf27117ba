/// <summary>
/// Five int-backed floating text categories, with Miss as 0.
/// </summary>
public enum FloatTextColor { Miss, Damage, PlayerTakeDamage, Exp, Heal }
