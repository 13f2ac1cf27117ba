using System;
using System.IO;
using Mirror;
using UnityEngine;
using Xunit;

// The engine stand-in and Mirror are static worlds: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a clean engine and network, a fresh profile folder, and the scene the
/// example builds. Dispose stops the host and checks that the game's code logged no error.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string _dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    protected World W => SceneBuilder.World;
    protected Player P => Player._mainPlayer;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", _dataDir);
        ResetWorld();
        UnityEngine.Random.InitState(7);
    }

    static void ResetWorld()
    {
        SceneBuilder.StopHost();
        NetworkClient.Shutdown();
        NetworkServer.Shutdown();
        Smooth.SmoothControllerMirror.isHandlerRegistered = false;
        EngineHost.Reset();
    }

    /// <summary>Main menu, a character made in slot 0, selected, field built, host started.</summary>
    protected Player EnterGame(string nickname = "Tester") => SceneBuilder.EnterGame(nickname);

    /// <summary>Starts the host through the network manager (the character file must be selected); steps until the local player is in game.</summary>
    protected Player StartHost()
    {
        W._network.StartHost();
        return SceneBuilder.WaitForPlayer();
    }

    protected static void Step(int frames = 1) => EngineHost.Step(frames);
    protected static void Hold(int frames, params KeyCode[] keys) => Game.Hold(frames, keys);
    protected static void Press(KeyCode key) => Game.Press(key);
    protected static T Get<T>(object obj, string field) => SceneBuilder.Get<T>(obj, field);

    /// <summary>The item into the local player's inventory, with its asset's stats as the creation screen gives them.</summary>
    protected void Give(ScriptableItem item, int quantity = 1)
    {
        StatStruct s = item is ScriptableEquipment e ? e._statArray : default;
        P.GetComponent<PlayerInventory>().Cmd_GetItem(new ItemStruct
        {
            _itemName = item._itemName, _quantity = quantity,
            _attack = s._attack, _defense = s._defense, _magicAttack = s._magicAttack, _rangedAttack = s._rangedAttack,
        }, 0, false);
    }

    public virtual void Dispose()
    {
        string errors = string.Join("\n", EngineHost.Errors);
        ResetWorld();
        try { Directory.Delete(_dataDir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        Assert.True(errors.Length == 0, "the game logged errors:\n" + errors);
    }
}
