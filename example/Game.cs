using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the running game as a player would: holds keys for a number of frames, and reads back
/// what the HUD shows and the local player's state.
/// </summary>
public static class Game
{
    /// <summary>Holds the keys down for the frames, then lets them go.</summary>
    public static void Hold(int frames, params KeyCode[] keys)
    {
        foreach (KeyCode k in keys) EngineHost.SetKey(k, true);
        EngineHost.Step(frames);
        foreach (KeyCode k in keys) EngineHost.SetKey(k, false);
    }

    public static void Press(KeyCode key) => Hold(1, key);

    static string HudText(string field)
    {
        Text t = InGameUI._current ? SceneBuilder.Get<Text>(InGameUI._current, field) : null;
        return t ? t.text : "-";
    }

    /// <summary>The error prompt's text while it is visible, else empty.</summary>
    public static string ErrorPrompt()
    {
        ErrorPromptTextManager m = ErrorPromptTextManager.current;
        if (!m) return string.Empty;
        CanvasGroup g = SceneBuilder.Get<CanvasGroup>(m, "errorPromptGroup");
        return g && g.alpha > 0.01f ? SceneBuilder.Get<Text>(m, "errorPromptText").text : string.Empty;
    }

    /// <summary>The newest chat lines of the local player.</summary>
    public static List<string> Chat(int count = 3)
    {
        Player p = Player._mainPlayer;
        List<string> all = p ? p.GetComponent<ChatBehaviour>()._chatMessages : new List<string>();
        return all.GetRange(System.Math.Max(0, all.Count - count), System.Math.Min(count, all.Count));
    }

    /// <summary>What the HUD shows, then the player's position and states.</summary>
    public static string Hud()
    {
        StringBuilder s = new StringBuilder();
        s.AppendFormat("{0} | {1} | HP {2} / {3} | MP {4} / {5} | EXP {6} | {7} {8}",
            HudText("_text_mainPlayerNickname"), HudText("_text_mainPayerClassInfo"),
            HudText("_text_currentHealthCounter"), HudText("_text_maxHealthCounter"),
            HudText("_text_currentManaCounter"), HudText("_text_maxManaCounter"),
            HudText("_text_experienceCounter"), HudText("_text_currencyCounter"), HudText("_text_CurrencyNameTag"));
        string error = ErrorPrompt();
        if (error.Length > 0) s.Append(" | error: ").Append(error);
        foreach (string line in Chat()) s.Append("\n  chat: ").Append(line);
        Player p = Player._mainPlayer;
        if (p)
        {
            Vector3 pos = p.transform.position;
            s.AppendFormat("\n  pos ({0:0.00}, {1:0.00}, {2:0.00}) | move {3} | action {4} | weapon {5}",
                pos.x, pos.y, pos.z, p.GetComponent<PlayerMove>()._currentMovementAction, p._currentPlayerAction,
                p.GetComponent<PlayerCombat>()._currentSheathCondition);
        }
        return s.ToString();
    }
}
