/// <summary>
/// Byte-backed menu screens plus In_Game; MainMenu is 0 and the default.
/// </summary>
public enum MainMenuCondition : byte { MainMenu, CharacterSelect, CharacterCreation, ServerMenu, In_Game }
