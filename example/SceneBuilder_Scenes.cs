/*
 * Builds the main menu and field scenes in code instead of loading them. Each builder opens a
 * fresh active scene and creates root objects there. It then adds the game's components and wires
 * their serialized fields by name through Set, calls Placeholders on the hierarchy, and switches
 * the roots on with Load last of all. Both builders take the same World and return it, reading
 * prefabs and assets already stored on it and writing back the components they create.
 * Build_GameUI, with the Cell and Tip helpers, makes the in-game canvas that Build_Field adds to
 * its roots.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Mirror;
using TMPro;

/// <summary>The two scenes (what the .unity files hold): the main menu and the field.</summary>
public static partial class SceneBuilder
{
    /// <summary>
    /// CreateScene adds an empty scene next to those already loaded. Making it active matters
    /// because new GameObjects go into the active scene, so every Root call after Open lands in
    /// this scene and not in an earlier one.
    /// </summary>
    static Scene Open(string name)
    {
        Scene s = SceneManager.CreateScene(name);
        SceneManager.SetActiveScene(s);
        return s;
    }

    /// <summary>Switches the scene's roots on in order, as loading the scene does (Awake, OnEnable).</summary>
    static void Load(params GameObject[] roots)
    {
        foreach (GameObject r in roots) r.SetActive(true);
    }

    #region Main menu
    /// <summary>
    /// Reads _characterRow, _raceModel and _race from the World, so these must be set beforehand.
    /// Fills _profiles, _mainMenu, _select and _creation.
    /// </summary>
    static World Build_MainMenu(World w)
    {
        Open("mainMenu");

        GameObject profile = Root("_profileDataManager");
        w._profiles = profile.AddComponent<ProfileDataManager>();

        GameObject canvas = Root("_mainMenuCanvas", true);
        w._mainMenu = canvas.AddComponent<MainMenuManager>();
        // One panel for each MainMenuCondition value 0 to 4, named after that value. A panel's
        // index therefore equals its enum value, which is why the lookups below index panels by
        // casting the enum.
        MenuElement[] panels = Array(5, i => Menu(((MainMenuCondition)i).ToString(), canvas.transform));
        Set(w._mainMenu, "_menuElements", panels);

        // Character select: one row a slot, Play and Create.
        Transform selectPanel = panels[(int)MainMenuCondition.CharacterSelect].transform;
        w._select = selectPanel.gameObject.AddComponent<CharacterSelectManager>();
        // Character creation: race, name, sliders, tabs, gear steps.
        Transform createPanel = panels[(int)MainMenuCondition.CharacterCreation].transform;
        w._creation = createPanel.gameObject.AddComponent<CharacterCreationManager>();

        // The select manager gets the creation manager, the row prefab and a content transform for
        // its rows. Its Play and Create buttons call its own Init methods.
        Set(w._select, "_characterCreationManager", w._creation);
        Set(w._select, "_characterSelectEntryPrefab", w._characterRow);
        Set(w._select, "_characterSelectContent", Ui("_content", selectPanel).transform);
        Set(w._select, "_playButton", Btn("_playButton", selectPanel, w._select.Init_PlayCharacter));
        Set(w._select, "_createButton", Btn("_createButton", selectPanel, w._select.Init_CharacterCreation));

        GameObject display = Root("_characterDisplay");
        // The race model is instantiated under the display root and flagged as the creation
        // display before Load switches that root on.
        PlayerRaceModel model = UnityEngine.Object.Instantiate(w._raceModel, display.transform).GetComponent<PlayerRaceModel>();
        model._isCharacterCreationDisplay = true;

        CharacterCreationManager c = w._creation;
        c._charSelectManager = w._select;
        // One race and one display model, kept in parallel arrays so race 0 is shown by model 0.
        // The icon array is sized to that single race.
        c._scriptablePlayerRaces = new[] { w._race };
        c._raceDisplayModels = new[] { model };
        Set(c, "_raceIcons", new Image[1]);
        Set(c, "_customizationTabs", Array(4, i => Menu("_customizationTab_" + i, createPanel)));
        Set(c, "_createCharacterButton", Btn("_createCharacterButton", createPanel, c.CreateCharacter));
        Set(c, "_characterNameInputField", Ui("_nameInput", createPanel).AddComponent<InputField>());
        // In every slider the last number lies between the other two. Colour offsets are centred
        // on 0 in -0.5 to 0.5, scale sliders sit at 1 (contrast 0.5 to 1.5, height 0.9 to 1.1),
        // and shape sliders run 0 to 100 starting at 0.
        Set(c, "_hueSlider", Slide("_hueSlider", createPanel, -0.5f, 0.5f, 0f));
        Set(c, "_brightnessSlider", Slide("_brightnessSlider", createPanel, -0.5f, 0.5f, 0f));
        Set(c, "_contrastSlider", Slide("_contrastSlider", createPanel, 0.5f, 1.5f, 1f));
        Set(c, "_saturationSlider", Slide("_saturationSlider", createPanel, 0f, 2f, 1f));
        Set(c, "_hairHueSlider", Slide("_hairHueSlider", createPanel, -0.5f, 0.5f, 0f));
        Set(c, "_miscHueSlider", Slide("_miscHueSlider", createPanel, -0.5f, 0.5f, 0f));
        Set(c, "_headSlider_headWidth", Slide("_headWidthSlider", createPanel, 0.85f, 1.15f, 1f));
        Set(c, "_headSlider_muzzle", Slide("_muzzleSlider", createPanel, 0f, 100f, 0f));
        Set(c, "_bodySlider_height", Slide("_heightSlider", createPanel, 0.9f, 1.1f, 1f));
        Set(c, "_bodySlider_width", Slide("_widthSlider", createPanel, 0.9f, 1.1f, 1f));
        Set(c, "_bodySlider_torsoWidth", Slide("_torsoSlider", createPanel, 0f, 100f, 0f));
        Set(c, "_bodySlider_armWidth", Slide("_armSlider", createPanel, 0f, 100f, 0f));
        Set(c, "_bodySlider_boobSize", Slide("_boobSlider", createPanel, 0f, 100f, 0f));
        Set(c, "_bodySlider_bellySize", Slide("_bellySlider", createPanel, 0f, 100f, 0f));
        Set(c, "_bodySlider_bottomWidth", Slide("_bottomSlider", createPanel, 0f, 100f, 0f));
        Set(c, "_voicePitchSlider", Slide("_voicePitchSlider", createPanel, 0.8f, 1.2f, 1f));

        // Placeholders runs on the whole canvas before Load, after every explicit Set above.
        Placeholders.FillAll(canvas);
        // The profile manager is switched on first, then the menu canvas, then the character
        // display.
        Load(profile, canvas, display);
        return w;
    }
    #endregion

    #region Field
    /// <summary>
    /// Records the new scene in _fieldScene, and stores the spawner, chest, key, breakable crate,
    /// portal and platform on the World.
    /// </summary>
    static World Build_Field(World w)
    {
        w._fieldScene = Open("field");

        // Game logic: the asset lists and the stat rules.
        GameObject game = Root("_gameManager");
        // StatLogics and GameManager share one object. GameManager holds the stat rules through
        // _statLogics and the asset lists that follow.
        StatLogics logic = game.AddComponent<StatLogics>();
        GameManager gm = game.AddComponent<GameManager>();
        gm._statLogics = logic;
        gm._scriptableItems = w._items;
        gm._scriptableConditions = w._conditions;
        gm._scriptableSkills = new[] { w._mendSkill, w._hexSkill };
        gm._scriptableCreeps = new[] { w._creep, w._jumperCreep };
        gm._scriptableRaces = new[] { w._race };
        gm._scriptableCombatElements = new[] { w._element };
        gm._currencyItem = w._currencyItem;
        Set(gm, "_floatingTextPrefab", w._floatingText);
        logic._freelancerGeneralSkills = new[] { w._mendSkill };
        logic._defaultCombatElement = w._element;
        logic._expGainTable = w._gainTable;
        logic._statAttributes = w._attributes;
        // Tuning numbers for the stat rules: base health 95 with modifier 1.05, base mana 48 with
        // modifier 1.04, level experience 99 with growth 1.45, and level cap 32.
        logic._baseMaxHealth = 95; logic._maxHealth_Mod = 1.05f;
        logic._baseMaxMana = 48; logic._maxMana_Mod = 1.04f;
        logic._mainLevel_BaseExperience = 99; logic._mainLevel_GrowthModifier = 1.45f;
        logic._maxMainLevel = 32;
        logic._currencyName = "Crowns";

        // Network manager with the player prefab and the spawnable objects.
        GameObject net = Root("_networkManager");
        w._network = net.AddComponent<AtlyssNetworkManager>();
        net.AddComponent<Smooth.SmoothControllerMirror>(); // registers the smooth sync message handlers
        w._network.playerPrefab = w._playerPrefab;
        // The creep and item prefabs go into the network object library next to the player prefab.
        w._network._networkObjectLibrary = new NetworkObjectLibrary { _creepObject = w._creepPrefab, _itemObject = w._itemObject };

        GameObject managers = Root("_managers");
        Go("_inputControlManager", managers.transform, typeof(InputControlManager));
        Go("_visualManager", managers.transform, typeof(VisualManager));
        PoolManager pool = Go("_poolManager", managers.transform).AddComponent<PoolManager>();
        // Each pooled entry takes its name from the prefab's own name. Hit effects, arrows and
        // bolts are registered this way.
        foreach (GameObject pooled in new[] { w._hitEffect, w._arrow, w._bolt })
            pool._pooledPrefabs.Add(new PooledObjectEntry { _objectName = pooled.name, _prefab = pooled });

        // Camera rig: the main camera (tagged) and the skybox camera that follows it.
        GameObject cameraRig = Root("_cameraRig");
        CameraFunction cameraFunction = cameraRig.AddComponent<CameraFunction>();
        GameObject cam = Go("_mainCamera", cameraRig.transform);
        // The MainCamera tag is what Camera.main looks up.
        cam.tag = "MainCamera";
        w._camera = cam.AddComponent<Camera>();
        cameraFunction._mainCamera = w._camera;
        GameObject sky = Go("_skyboxCamera", cameraRig.transform, typeof(Camera));
        // The skybox camera is handed the main camera's transform to follow.
        Set(sky.AddComponent<SkyboxCamera>(), "_mainCamera", cam.transform);

        // The game UI is built here but switched on only by the Load call at the end, together
        // with the other roots.
        GameObject ui = Build_GameUI(w);

        // The world: ground, map, spawner, chest, key, breakable, ladder, water, portal, platform.
        GameObject world = Root("_world");
        GameObject ground = Layer(Go("_ground", world.transform, typeof(GroundType)), L_Ground);
        // The ground is 400 by 400 and 1 thick, centred at y -0.5, so its top face lies at y 0
        // (-0.5 + 0.5), where the objects below stand.
        Box(ground, new Vector3(400f, 1f, 400f), new Vector3(0f, -0.5f, 0f));
        MapInstance map = Go("_mapInstance", world.transform).AddComponent<MapInstance>();
        map._mapName = "Greenfield";
        map._zoneType = ZoneType.Field;

        // The spawner sits at (60, 0, 60) and gets both creep types, a capacity of 3, a radius of
        // 8, and spawn bounds of 1 and 3.
        GameObject spawner = At(Go("_creepSpawner", world.transform, typeof(NetworkIdentity)), 60f, 0f, 60f);
        w._spawner = spawner.AddComponent<CreepSpawner>();
        Set(w._spawner, "_scriptCreepsToSpawn", new[] { w._creep, w._jumperCreep });
        Set(w._spawner, "_maxCreepCapacity", 3);
        Set(w._spawner, "_spawnRadius", 8f);
        Set(w._spawner, "_timeBetweenSpawns_floor", 1);
        Set(w._spawner, "_timeBetweenSpawns_ceiling", 3);

        GameObject chest = At(Go("_chest", world.transform, typeof(NetworkIdentity)), -10f, 0f, 10f);
        Mesh("_chestMesh", chest.transform);
        // The body first: a one-time use turns the first collider off, so drops above it can be reached.
        Box(chest, new Vector3(1.2f, 1f, 0.8f), new Vector3(0f, 0.5f, 0f)); // the body the interact check finds
        Sphere(chest, 2f, new Vector3(0f, 0.5f, 0f), true); // the trigger
        // The chest needs the interaction key and fires only once. Its trigger sphere of radius 2
        // is wider than its 1.2 by 0.8 body.
        InteractTrigger chestTrigger = chest.AddComponent<InteractTrigger>();
        w._chest = chest.AddComponent<ItemDropEntity>();
        chestTrigger._requireInteractionKey = true;
        Set(chestTrigger, "_oneTimeOnly", true);
        // The weights 60 and 40 add up to 100. Two potions or one shield make up one drop.
        Set(w._chest, "_itemDrops", new[]
        {
            new ItemDrop { _item = w._potion, _dropWeight = 60, _dropQuantity = 2 },
            new ItemDrop { _item = w._shield, _dropWeight = 40, _dropQuantity = 1 },
        });
        Set(w._chest, "_currencyMedian", 10);
        Set(w._chest, "_currencyRange", 3);
        Set(w._chest, "_currencyRate", 3);
        Placeholders.Fill(chestTrigger);
        // When the trigger's event fires, the chest drops its items. The listener is added after
        // Placeholders.Fill has run on the trigger, and the key uses the same order.
        Get<UnityEngine.Events.UnityEvent>(chestTrigger, "_OnTriggerEvent").AddListener(w._chest.Interactable_DropItems);

        // Unlike the chest, the key trigger leaves _requireInteractionKey unset.
        GameObject key = At(Go("_dungeonKey", world.transform, typeof(NetworkIdentity)), 10f, 0f, 10f);
        Sphere(key, 1.5f, new Vector3(0f, 0.5f, 0f), true);
        InteractTrigger keyTrigger = key.AddComponent<InteractTrigger>();
        w._dungeonKey = key.AddComponent<DungeonKey>();
        Set(keyTrigger, "_oneTimeOnly", true);
        Placeholders.Fill(keyTrigger);
        Get<UnityEngine.Events.UnityEvent>(keyTrigger, "_OnTriggerEvent").AddListener(w._dungeonKey.Init_PickupKey);

        GameObject breakable = At(Go("_breakableCrate", world.transform, typeof(NetworkIdentity), typeof(AudioSource)), -6f, 0f, -6f);
        Body(breakable, true);
        w._breakable = breakable.AddComponent<BreakableObject>();
        Set(w._breakable, "_maxHits", 3);
        GameObject[] crateVisuals = Array(4, i => Mesh("_crateVisual_" + i, breakable.transform).gameObject);
        // Four visuals match the shown one plus one for each of the three hits set in _maxHits.
        for (int i = 1; i < crateVisuals.Length; i++) crateVisuals[i].SetActive(false); // shown one per hit
        Set(w._breakable, "_objectVisualObjects", crateVisuals);
        // Box returns the collider it adds, and that collider becomes the crate's breakable
        // collider.
        Set(w._breakable, "_breakableCollider", Box(breakable, new Vector3(1.5f, 1.5f, 1.5f), new Vector3(0f, 0.75f, 0f)));

        // The ladder is a trigger box 12 tall on the ladder layer, resting on y 0. Along z it
        // spans -0.3 to 0.3, and the wall behind it spans 0.4 to 1.2, leaving a gap of 0.1.
        Box(Layer(At(Go("_ladder", world.transform), -20f, 0f, 0f), L_Ladder), new Vector3(2f, 12f, 0.6f), new Vector3(0f, 6f, 0f), true);
        Box(At(Go("_ladderWall", world.transform), -20f, 0f, 0.8f), new Vector3(4f, 12f, 0.8f), new Vector3(0f, 6f, 0f)); // the ladder leans on it
        // The water trigger is 3 tall and centred at 0.5, so it spans y -1 to 2 and reaches below
        // the ground's top.
        Box(Layer(At(Go("_water", world.transform), 20f, 0f, -20f), L_Water), new Vector3(12f, 3f, 12f), new Vector3(0f, 0.5f, 0f), true);

        GameObject portal = Layer(At(Go("_portal", world.transform, typeof(NetworkIdentity)), 0f, 0f, -20f), L_Interactable);
        Sphere(portal, 1f, new Vector3(0f, 1f, 0f));
        w._portal = portal.AddComponent<Portal>();
        // Portal data sets a spawn position of (0, 1, 30).
        w._portal._scenePortal = new ScenePortalData { _subScene = string.Empty, _spawnPosition = new Vector3(0f, 1f, 30f) };

        GameObject platform = Layer(At(Go("_movingPlatform", world.transform), -20f, 0f, -20f), L_Ground);
        // The moving platform is a 6 by 6 ground-layer box 0.5 thick with its bottom at y 0. It is
        // tagged MovingPlatform and stored as w._platform.
        platform.tag = "MovingPlatform";
        w._platform = Box(platform, new Vector3(6f, 0.5f, 6f), new Vector3(0f, 0.25f, 0f));

        Placeholders.FillAll(world);
        // The game root is switched on first and the world last, after the managers, camera rig
        // and UI.
        Load(game, net, managers, cameraRig, ui, world);
        return w;
    }

    /// <summary>The in-game canvas: HUD, tab menu with its cells, tooltips, prompts, action bar.</summary>
    static GameObject Build_GameUI(World w)
    {
        // Returns the canvas without switching it on, so the caller decides when it loads.
        GameObject canvas = Root("_gameUI", true);
        Transform c = canvas.transform;

        w._hud = Ui("_inGameUI", c).AddComponent<InGameUI>();
        Set(w._hud, "_contextPromptElement", Menu("_contextPrompt", w._hud.transform));
        Set(w._hud, "_conditionIconPrefab", w._conditionIcon);
        Set(w._hud, "_conditionIconContent", Ui("_conditionContent", w._hud.transform).transform);
        // One gradient for each ZoneType value, in enum order, so each value's position in the
        // enum indexes its gradient.
        Set(w._hud, "_zoneTypeGradients", Array(Enum.GetValues(typeof(ZoneType)).Length, i => Asset<TMP_ColorGradient>("zoneGradient_" + i)));

        w._tabMenu = Ui("_tabMenu", c).AddComponent<TabMenu>();
        Transform tab = w._tabMenu.transform;
        Set(w._tabMenu, "_tabMenuElement", Menu("_tabMenuElement", tab));
        EquipMenuCell equip = Cell<EquipMenuCell>("_equipCell", tab, w._itemRow);
        StatsMenuCell stats = Cell<StatsMenuCell>("_statsCell", tab, w._attributeRow);
        ItemMenuCell items = Cell<ItemMenuCell>("_itemCell", tab, w._itemRow);
        // The same three cells go into the ordered list (equip, stats, items) and into the named
        // fields.
        Set(w._tabMenu, "_tabMenuCells", new TabMenuCell[] { equip, stats, items });
        w._tabMenu._equipCell = equip;
        w._tabMenu._statsCell = stats;
        w._tabMenu._itemCell = items;
        w._tabMenu._skillListEntryPrefab = w._skillRow;
        w._tabMenu._skillListContent = Ui("_skillContent", tab).transform;
        // One slot for each EquipTags entry, and each slot's ID is its index in that array.
        Set(equip, "_equipSlots", Array(EquipTags.Length, i => new EquipMenuCell_EquipSlot { _equipSlot_ID = i, _equipSlot_tag = EquipTags[i] }));
        // Each lambda captures its own i because i is the Array callback's parameter, so filter
        // button 0 to 7 calls Set_EquipListFilter with its own number.
        Set(equip, "_equipFilterButtons", Array(8, i => Btn("_filterButton_" + i, equip.transform, () => equip.Set_EquipListFilter(i))));
        Set(equip, "_weaponSlotDisplay", Menu("_weaponSlotDisplay", equip.transform, true));
        Set(equip, "_altWeaponSlotDisplay", Menu("_altWeaponSlotDisplay", equip.transform));
        Set(stats, "_applyAttributePointsButton", Btn("_applyAttributePoints", stats.transform, stats.Apply_AttributePoints));

        ToolTipManager tips = Ui("_toolTipManager", c).AddComponent<ToolTipManager>();
        Set(tips, "_genericToolTip", Tip<TooltipElement>("_genericToolTip", tips.transform));
        Set(tips, "_skillToolTip", Tip<SkillToolTip>("_skillToolTip", tips.transform));
        Set(tips, "_itemToolTip", Tip<ItemToolTip>("_itemToolTip", tips.transform));
        Set(tips, "_equipToolTip", Tip<EquipToolTip>("_equipToolTip", tips.transform));

        Ui("_errorPrompt", c, typeof(ErrorPromptTextManager));
        // The load screen's element is parented to the canvas, not to the load screen object.
        Set(Ui("_loadScreen", c).AddComponent<LoadSceneManager>(), "_loadScreenElement", Menu("_loadScreenElement", c, true));
        HostConsole console = Ui("_hostConsole", c).AddComponent<HostConsole>();
        Set(console, "_consoleElement", Menu("_consoleElement", console.transform));
        ActionBarManager bar = Ui("_actionBar", c).AddComponent<ActionBarManager>();
        QuickSwapWeaponGUI swap = Ui("_quickSwap", c).AddComponent<QuickSwapWeaponGUI>();
        Set(swap, "_weaponQuickSwapSlot", Menu("_weaponQuickSwapSlot", swap.transform, true));
        Set(swap, "_altWeaponQuickSwapSlot", Menu("_altWeaponQuickSwapSlot", swap.transform));

        Placeholders.FillAll(canvas);
        return canvas;
    }

    /// <summary>
    /// Builds a tab menu cell of the given type with its element, a prompt and a row list. Rows use
    /// the prefab passed in and are placed under a child "_content".
    /// </summary>
    static T Cell<T>(string name, Transform parent, GameObject rowPrefab) where T : TabMenuCell
    {
        T cell = Ui(name, parent).AddComponent<T>();
        Set(cell, "_cellElement", Menu("_cellElement", cell.transform));
        cell._menuCellPromptElement = Menu("_cellPrompt", cell.transform);
        Set(cell, "_listDataEntryPrefab", rowPrefab);
        Set(cell, "_listDataContent", Ui("_content", cell.transform).transform);
        return cell;
    }

    /// <summary>
    /// Builds a tooltip of the given type with its own menu element as a child.
    /// </summary>
    static T Tip<T>(string name, Transform parent) where T : TooltipElement
    {
        T tip = Ui(name, parent).AddComponent<T>();
        Set(tip, "_toolTipMenuElement", Menu("_toolTipMenuElement", tip.transform));
        return tip;
    }
    #endregion
}
