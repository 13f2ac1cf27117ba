/*
 * Checks the main menu through to the running game: creating and selecting characters stored as
 * JSON files in the persistent data folder, refusing invalid create and play actions, entering the
 * game from a saved file, and the HUD and other players' name tags. It also covers the error
 * prompt's timing, the easing of menu panels, button sounds, and registration of the Smooth sync
 * message handlers. Most tests build the main menu through OpenSelect or OpenCreation, drive it
 * with clicks and frame steps, and then read back the files on disk or the live objects. Write has
 * to run before a slot is selected, because selecting reads the file from disk.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Mirror;
using Smooth;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Main menu, profiles, entering the game, the HUD and the menu presentation (J01-J03, J33, J34, J39, J40).</summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// System.Text.Json skips fields unless IncludeFields is set, and the character file keeps its
    /// data in fields.
    /// </summary>
    static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true };

    static string FilePath(int slot) => Path.Combine(Application.persistentDataPath, $"characterFile_{slot}.json");
    /// <summary>
    /// This reads the slot's file back exactly as it is on disk, so it sees only what the game has
    /// actually saved.
    /// </summary>
    static CharacterFile Saved(int slot) => JsonSerializer.Deserialize<CharacterFile>(File.ReadAllText(FilePath(slot)), Json);
    static void Write(int slot, CharacterFile file)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath(slot), JsonSerializer.Serialize(file, Json));
    }

    /// <summary>
    /// The nested initializers set members on the file's existing profiles rather than replacing
    /// them. The result is a filled slot with 42 currency, the Imp race and the given level.
    /// </summary>
    static CharacterFile Bram(int level = 4) => new CharacterFile
    {
        _isEmptySlot = false, _nickName = "Bram", _currency = 42,
        _statsProfile = { _currentLevel = level },
        _appearanceProfile = { _setRaceTag = "Imp" },
    };

    /// <summary>The main menu at character select.</summary>
    World OpenSelect()
    {
        World w = SceneBuilder.BuildMainMenu();
        Step();
        // The menu has to step once in its default state before switching, so its start-up has run
        // first.
        w._mainMenu.Set_MenuCondition(MainMenuCondition.CharacterSelect);
        Step();
        return w;
    }

    /// <summary>Character creation for the empty slot 0, through the select screen's Create button.</summary>
    World OpenCreation()
    {
        World w = OpenSelect();
        // Slot 0 is selected first, because the Create button only acts on an empty selected slot.
        SceneBuilder.Click(w._select._characterSelectEntries[0]._characterFileSelectButton);
        Step();
        SceneBuilder.Click(Get<Button>(w._select, "_createButton"));
        return w;
    }

    #region J01 Character creation
    [Fact]
    public void J01_CreateCharacter()
    {
        World w = OpenCreation();
        Assert.Equal(MainMenuCondition.CharacterCreation, w._mainMenu._mainMenuCondition);
        CharacterCreationManager c = w._creation;
        int hair = c._raceDisplayModels[0]._SetHairIndex;
        // Stepping back once from index hair gives (hair + 2) % 3 among three styles, so index 0
        // wraps to 2.
        c.Apply_HairValue(-1);       // three styles: one step back wraps past the first
        c.SelectCustomizationTab(3); // gear tab
        c.Apply_WeaponValue(-1);     // from the first starting weapon back to the last
        Get<InputField>(c, "_characterNameInputField").text = "Pip";
        Step();
        // Slider values are read before Create is clicked, so the saved file can be compared with
        // exactly what the screen held.
        float height = Get<Slider>(c, "_bodySlider_height").value, hue = Get<Slider>(c, "_hueSlider").value;
        SceneBuilder.Click(Get<Button>(c, "_createCharacterButton"));

        CharacterFile f = Saved(0);
        Assert.False(f._isEmptySlot);
        Assert.Equal("Pip", f._nickName);
        Assert.Equal("Imp", f._appearanceProfile._setRaceTag);
        Assert.Equal(1, f._statsProfile._currentLevel);
        Assert.Equal(0, f._currency);
        Assert.Equal((hair + 2) % 3, f._appearanceProfile._setHairStyle);
        Assert.Equal(height, f._appearanceProfile._heightWeight);
        Assert.Equal(hue, f._appearanceProfile._setSkinColorProfile._hue);
        Assert.Equal(new[] { ("Leather Vest", true), ("Leather Pants", true), ("Oak Staff", true) },
            f._inventoryProfile.Select(i => (i._itemName, i._isEquipped)));
        Assert.Equal(MainMenuCondition.CharacterSelect, w._mainMenu._mainMenuCondition);
    }

    [Fact]
    public void BlankOrWhitespaceNameLeavesCreateDisabled()
    {
        World w = OpenCreation();
        Button create = Get<Button>(w._creation, "_createCharacterButton");
        InputField name = Get<InputField>(w._creation, "_characterNameInputField");
        foreach (string blank in new[] { "", "  \t " })
        {
            name.text = blank;
            Step();
            Assert.False(create.interactable);
        }
        // Clicking Create while it is disabled writes no file and leaves the menu on the creation
        // screen.
        SceneBuilder.Click(create);
        Assert.False(File.Exists(FilePath(0)));
        Assert.Equal(MainMenuCondition.CharacterCreation, w._mainMenu._mainMenuCondition);

        // A name with surrounding spaces still counts as non-blank.
        name.text = " Pip ";
        Step();
        Assert.True(create.interactable);
    }

    [Fact]
    public void SelectRaceShowsOnlyThatRacesModel()
    {
        World w = OpenCreation();
        CharacterCreationManager c = w._creation;
        // A second race on the creation screen, as the scene holds one display model and icon a race.
        PlayerRaceModel first = c._raceDisplayModels[0];
        // The second model is cloned under the same parent and marked as a creation display, so
        // the screen handles it like the first one.
        PlayerRaceModel second = UnityEngine.Object.Instantiate(w._raceModel, first.transform.parent).GetComponent<PlayerRaceModel>();
        second._isCharacterCreationDisplay = true;
        c._raceDisplayModels = new[] { first, second };
        c._scriptablePlayerRaces = new[] { w._race, w._race };
        Image[] icons = { Get<Image[]>(c, "_raceIcons")[0], new GameObject("_raceIcon_1", typeof(RectTransform)).AddComponent<Image>() };
        SceneBuilder.Set(c, "_raceIcons", icons);

        // Selecting race 1 and then race 0 checks the switch in both directions: only the chosen
        // model is active, and its icon is white while the other's is grey.
        foreach (int race in new[] { 1, 0 })
        {
            c.SelectRace(race);
            Step();
            Assert.Equal(race == 0, first.gameObject.activeSelf);
            Assert.Equal(race == 1, second.gameObject.activeSelf);
            Assert.Equal(Color.white, icons[race].color);
            Assert.Equal(Color.grey, icons[1 - race].color);
        }
    }
    #endregion

    #region J02 Character select
    [Fact]
    public void J02_SelectCharacter()
    {
        World w = OpenSelect();
        var rows = w._select._characterSelectEntries;
        Assert.Equal(5, rows.Count);
        Assert.Equal(("Empty Slot", "-"), RowText(rows[1]));

        // Selecting reads the slot's file from disk.
        Write(1, Bram());
        SceneBuilder.Click(rows[1]._characterFileSelectButton);
        Step(2);

        Assert.Equal(1, w._profiles._selectedFileIndex);
        Assert.Equal("Bram", w._profiles._characterFile._nickName);
        Assert.Equal(("Bram", "Lv. 4 Freelancer"), RowText(rows[1]));
        Assert.Equal(("Empty Slot", "-"), RowText(rows[0]));
        // Only the selected row shows its highlight image.
        Assert.Equal(new[] { false, true, false, false, false }, rows.Select(r => Get<Image>(r, "_selectedImage").enabled));
    }

    static (string, string) RowText(CharacterSelectListDataEntry row)
        => (Get<Text>(row, "_characterNicknameText").text, Get<Text>(row, "_characterInfoText").text);

    [Fact]
    public void EmptySlotCannotBePlayed_FullSlotCannotBeCreatedOver()
    {
        // Slot 1 is written before the menu opens, while the default selection is the empty slot
        // 0.
        Write(1, Bram());
        World w = OpenSelect();
        var rows = w._select._characterSelectEntries;

        Assert.False(Get<Button>(w._select, "_playButton").interactable);
        // The method is called directly to check that the empty slot is refused there too: no
        // server starts and the menu does not change.
        w._select.Init_PlayCharacter();
        Assert.Equal(MainMenuCondition.CharacterSelect, w._mainMenu._mainMenuCondition);
        Assert.False(NetworkServer.active);

        SceneBuilder.Click(rows[1]._characterFileSelectButton);
        Step();
        Assert.False(Get<Button>(w._select, "_createButton").interactable);
        w._select.Init_CharacterCreation();
        Assert.Equal(MainMenuCondition.CharacterSelect, w._mainMenu._mainMenuCondition);
        // The filled file is left untouched by the refused creation.
        Assert.Equal("Bram", Saved(1)._nickName);
    }
    #endregion

    #region J03 Enter the game
    [Fact]
    public void J03_EnterTheGame()
    {
        // The assets are built before the file is written so the item names match the loaded
        // items.
        World w = SceneBuilder.BuildAssets();
        CharacterFile file = Bram(level: 3);
        file._inventoryProfile = new[]
        {
            new ItemData { _itemName = w._chestpiece._itemName, _isEquipped = true },
            new ItemData { _itemName = w._leggings._itemName, _isEquipped = true },
            new ItemData { _itemName = w._sword._itemName, _isEquipped = true },
            new ItemData { _itemName = w._potion._itemName, _quantity = 2, _maxQuantity = 10 },
        };
        Write(0, file);

        OpenSelect();
        SceneBuilder.Click(w._select._characterSelectEntries[0]._characterFileSelectButton);
        Step();
        // The field must exist before Play, because Play starts the host there.
        SceneBuilder.BuildField();
        SceneBuilder.Click(Get<Button>(w._select, "_playButton"));

        Player p = P;
        Assert.Equal(GameCondition.Loading_Game, p._currentGameCondition);
        Assert.True(LoadSceneManager._current._isLoadingScreen);
        // Skills are only written back once the player is in game, so the file still has no skill
        // data while loading.
        Assert.Null(Saved(0)._skillsProfile._skillStructs); // not saved yet
        // The loop steps until the player is in game, giving up after 200 frames so a stuck load
        // fails the assertions rather than hanging the test.
        for (int i = 0; i < 200 && p._currentGameCondition != GameCondition.In_Game; i++) Step();

        Assert.Equal(GameCondition.In_Game, p._currentGameCondition);
        Assert.Equal(PlayerCondition.Active, p._currentPlayerCondition);
        Assert.False(LoadSceneManager._current._isLoadingScreen);
        Assert.NotEmpty(Saved(0)._skillsProfile._skillStructs); // saved from the live player on In_Game
        Assert.True(p._isHostPlayer);
        Assert.True(p.isLocalPlayer);
        Assert.Equal("Bram", p._nickname);
        Assert.Equal(42, p.GetComponent<PlayerInventory>()._currentCurrency);
        Assert.Equal(3, p.GetComponent<PlayerStats>()._currentLevel);
        // All four saved entries are loaded, and the three marked equipped fill their matching
        // slots.
        Assert.Equal(4, p.GetComponent<PlayerInventory>()._heldItems.Count);
        EquipData[] equips = p.GetComponent<PlayerEquipment>()._equips;
        Assert.Equal(w._chestpiece, equips.First(e => e._equipTag == "Chest")._scriptableEquip);
        Assert.Equal(w._leggings, equips.First(e => e._equipTag == "Leggings")._scriptableEquip);
        Assert.Equal(w._sword, equips.First(e => e._equipTag == "Weapon")._scriptableEquip);
        Assert.Equal(w._race, p.GetComponent<PlayerVisual>()._playerRaceModel._scriptablePlayerRace);
    }
    #endregion

    #region J33 HUD
    [Fact]
    public void J33_HudShowsThePlayer()
    {
        Player p = EnterGame("Pip");
        p.GetComponent<PlayerInventory>()._currentCurrency = 3;
        // 30 frames give the HUD's counting tally time to reach the new currency value of 3.
        Step(30);

        InGameUI hud = W._hud;
        string T(string field) => Get<Text>(hud, field).text;
        StatusEntity status = p.GetComponent<StatusEntity>();
        StatStruct stats = p.GetComponent<PlayerStats>()._statStruct;
        Assert.Equal(1f, Get<CanvasGroup>(hud, "_baseCanvasGroup").alpha);
        Assert.Equal("Pip", T("_text_mainPlayerNickname"));
        Assert.Equal("Lv. 1 Freelancer", T("_text_mainPayerClassInfo"));
        Assert.Equal($"{status._currentHealth}", T("_text_currentHealthCounter"));
        Assert.Equal($"{stats._maxHealth}", T("_text_maxHealthCounter"));
        Assert.Equal($"{status._currentMana}", T("_text_currentManaCounter"));
        Assert.Equal($"{stats._maxMana}", T("_text_maxManaCounter"));
        Assert.Equal("0 (0.00%)", T("_text_experienceCounter"));
        Assert.True(Get<Image>(hud, "_barFill_health").fillAmount > 0.99f);
        Assert.True(Get<Image>(hud, "_barFill_mana").fillAmount > 0.99f);
        Assert.Equal("3", T("_text_currencyCounter"));
        Assert.Equal("Crowns", T("_text_CurrencyNameTag"));
        TextMeshProUGUI card = Get<TextMeshProUGUI>(hud, "_text_sceneCardName");
        Assert.Equal("Greenfield", card.text);
        Assert.Same(Get<TMP_ColorGradient[]>(hud, "_zoneTypeGradients")[(int)ZoneType.Field], card.colorGradientPreset);
        Assert.Equal("FPS: 50 | RTT: 0ms", T("fpsCounter"));
    }

    [Fact]
    public void OtherPlayersTagColourByLevelDifference()
    {
        Player me = EnterGame("Pip");
        GameObject go = UnityEngine.Object.Instantiate(W._playerPrefab);
        go.transform.position = me.transform.position + new Vector3(3f, 0f, 0f);
        Player other = go.GetComponent<Player>();
        other._nickname = "Bram";
        other._currentGameCondition = GameCondition.In_Game;
        other._currentPlayerCondition = PlayerCondition.Active;
        // The second player is attached to its own server connection so it exists as a networked
        // player beside the local one.
        NetworkServer.AddPlayerForConnection(new NetworkConnectionToClient(2), go);
        Text tag = Get<Text>(other, "_nicknameText");

        // (local level, other level, colour): bands are < -2 lime, -2..4 yellow, 5..6 orange, 7+ red.
        foreach ((int mine, int theirs, string colour) in new[] { (4, 1, "lime"), (3, 1, "yellow"), (1, 5, "yellow"), (1, 6, "orange"), (1, 7, "orange"), (1, 8, "red") })
        {
            me.GetComponent<PlayerStats>()._currentLevel = mine;
            other.GetComponent<PlayerStats>()._currentLevel = theirs;
            Step();
            Assert.Equal($"Bram <b><color={colour}>(lv-{theirs})</color></b>", tag.text);
        }
        Assert.True(tag.transform.parent.gameObject.activeSelf);
    }
    #endregion

    #region J34 Error prompt
    [Fact]
    public void J34_ErrorPromptShowsStaysThenFades()
    {
        EnterGame();
        ErrorPromptTextManager prompt = ErrorPromptTextManager.current;
        CanvasGroup group = Get<CanvasGroup>(prompt, "errorPromptGroup");
        // The prompt starts hidden, with an alpha of 0.
        Assert.Equal(0f, group.alpha);

        prompt.Init_ErrorPrompt("Busy");
        Assert.Equal("Busy", Get<Text>(prompt, "errorPromptText").text);
        Step(30);
        Assert.Equal(1f, group.alpha);

        // A new message restarts the stay time: the first one's timer must not fade it.
        prompt.Init_ErrorPrompt("Stunned");
        Step(40);
        Assert.Equal(1f, group.alpha);
        Assert.Equal("Stunned", Get<Text>(prompt, "errorPromptText").text);
        Step(200);
        Assert.InRange(group.alpha, 0.0001f, 0.1f); // eased toward 0, never set to it
    }

    [Fact]
    public void ErrorPromptHiddenWithoutNetwork()
    {
        EnterGame();
        // With the host stopped, the prompt does not appear at all.
        SceneBuilder.StopHost();
        ErrorPromptTextManager.current.Init_ErrorPrompt("Busy");
        Step();
        Assert.Equal(0f, Get<CanvasGroup>(ErrorPromptTextManager.current, "errorPromptGroup").alpha);
    }
    #endregion

    #region J39 Menu elements and button sounds
    static void Tune(MenuElement m, int lerpType, Vector2 enabled, Vector2 disabled)
    {
        // The lerp mode enum is private and nested, so it is looked up by reflection and set by
        // its number.
        Type type = typeof(MenuElement).GetNestedType("LerpType", BindingFlags.NonPublic);
        SceneBuilder.Set(m, "lerpType", Enum.ToObject(type, lerpType));
        // Index 0 is the target while the panel is enabled and index 1 the target while it is
        // disabled.
        SceneBuilder.Set(m, "rectValue", new[] { enabled, disabled });
    }

    [Fact]
    public void J39_MenuPanelsEaseToTheirTargets()
    {
        World w = SceneBuilder.BuildMainMenu();
        MenuElement[] panels = Get<MenuElement[]>(w._mainMenu, "_menuElements");
        MenuElement main = panels[(int)MainMenuCondition.MainMenu];
        MenuElement select = panels[(int)MainMenuCondition.CharacterSelect];
        MenuElement create = panels[(int)MainMenuCondition.CharacterCreation];
        Tune(main, 0, Vector2.zero, new Vector2(0f, -500f)); // positional
        Tune(select, 1, Vector2.one, Vector2.zero);          // scale
        Tune(create, 2, Vector2.zero, Vector2.zero);         // fade
        CanvasGroup fade = Get<CanvasGroup>(create, "_canvasGroup");
        RectTransform mainRect = (RectTransform)main.transform;

        // Start snaps the disabled panels straight to their targets.
        Step();
        // The select and create panels start disabled, so they jump straight to zero scale and
        // zero alpha instead of easing there.
        Assert.Equal(0f, select.transform.localScale.x);
        Assert.Equal(0f, fade.alpha);
        Step(300);
        Assert.Equal(0f, mainRect.anchoredPosition.y, 3);

        // Each frame closes lerpSpeed * deltaTime (20%) of the gap.
        w._mainMenu.Set_MenuCondition(MainMenuCondition.CharacterSelect);
        Step();
        // 20% of the gap from 0 to -500 is -100, and 20% of the gap from 0 to 1 in scale is 0.2.
        Assert.Equal(-100f, mainRect.anchoredPosition.y, 3);
        Assert.Equal(0.2f, select.transform.localScale.x, 3);
        Step(300);
        Assert.Equal(-500f, mainRect.anchoredPosition.y, 2);
        Assert.Equal(1f, select.transform.localScale.y, 3);

        w._mainMenu.Set_MenuCondition(MainMenuCondition.CharacterCreation);
        Step();
        // The fade panel likewise moves a fifth of the way toward alpha 1 in a single frame.
        Assert.Equal(0.2f, fade.alpha, 3);
    }

    [Fact]
    public void ButtonSoundsPlayUnlessNotInteractable()
    {
        Write(1, Bram());
        World w = OpenSelect();
        Button play = Get<Button>(w._select, "_playButton");
        ButtonSound sound = play.GetComponent<ButtonSound>();
        AudioSource source = play.GetComponent<AudioSource>();
        Step();

        // The empty slot 0 is selected: Play is not interactable and stays silent.
        sound.OnPointerEnter(null);
        SceneBuilder.Click(play);
        // A disabled button plays neither its hover sound nor its click sound.
        Assert.Equal(0, source.playCount);

        SceneBuilder.Click(w._select._characterSelectEntries[1]._characterFileSelectButton);
        Step();
        sound.OnPointerEnter(null);
        Assert.Equal((sound._hoverSoundClip, 1f), (source.lastClip, source.lastVolumeScale));
        // The click reaches every click handler on the button's object, its ButtonSound too.
        SceneBuilder.BuildField(); // Play starts the game in the field
        SceneBuilder.Click(play);
        Assert.Equal((sound._clickSoundClip, 0.45f), (source.lastClip, source.lastVolumeScale));
        // The two plays are the enabled hover and the enabled click, at volume 1 and 0.45
        // respectively.
        Assert.Equal(2, source.playCount);
    }
    #endregion

    #region J40 Smooth sync handlers
    [Fact]
    public void J40_SmoothSyncHandlersRegisteredOnceWhileNetworkActive()
    {
        Write(0, Bram());
        SceneBuilder.BuildMainMenu();
        Step();
        SceneBuilder.BuildField();
        Step(3);
        // Building the field without a network does not register the handlers.
        Assert.False(SmoothControllerMirror.isHandlerRegistered);

        Player p = StartHost();
        Assert.True(SmoothControllerMirror.isHandlerRegistered);

        // Registered once: a handler put in its place afterwards is not overwritten.
        int received = 0;
        // A handler that counts calls is put in place, and stepping afterwards must not register
        // the original over it again.
        NetworkServer.ReplaceHandler<NetworkStateMirror>((conn, msg) => received++);
        Step(5);
        NetworkClient.Send(new NetworkStateMirror());
        // The message sent by the host's client reaches the replacing handler exactly once.
        Assert.Equal(1, received);

        SceneBuilder.StopHost();
        Step();
        // Stopping the host clears the flag, so the next network session registers the handlers
        // again.
        Assert.False(SmoothControllerMirror.isHandlerRegistered);
    }
    #endregion
}
