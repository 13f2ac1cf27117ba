/// <summary>
/// Three key kinds with default int backing; Ruby is 0.
/// </summary>
public enum DungeonKey_Type { Ruby, Sapphire, Emerald }
