/// <summary>
/// Four byte-backed zone kinds; Town is 0 and the default value.
/// </summary>
public enum ZoneType : byte { Town, Field, Dungeon, Arena}
