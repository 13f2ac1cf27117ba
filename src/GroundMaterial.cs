/// <summary>
/// Int-backed surface materials; Basic is 0, so unset fields read as Basic.
/// </summary>
public enum GroundMaterial { Basic, Stone, Grass, Water, Wood }
