/// <summary>
/// Byte-backed lock levels, from None (0) up to Hard_lock (3).
/// </summary>
public enum MovementLockType : byte { None, Soft_lock, Soft_lock_bounce, Hard_lock }
