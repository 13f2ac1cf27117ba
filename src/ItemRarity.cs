/// <summary>
/// Byte-backed rarity tiers ordered Trash (0) through Exotic (3).
/// </summary>
public enum ItemRarity : byte { Trash, Common, Rare, Exotic }
