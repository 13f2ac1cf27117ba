using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// The host's part: what the editor's assets, prefabs and scene files would hold. Builds the assets,
/// the prefab templates (under an inactive root, so they never run; Instantiate copies them), the
/// animation clips with the events the game's animation-event methods expect, and the two scenes.
/// Scene objects are built inactive and switched on together, as a scene load does.
/// </summary>
public static partial class SceneBuilder
{
    public static World World { get; private set; }

    // Layers (the stand-in's table).
    const int L_Water = 4, L_Ground = 8, L_Interactable = 9, L_PlayerObject = 10, L_CreepObject = 11,
        L_Ladder = 12, L_PlayerTrigger = 13;

    // The equip slots, as the player's equips and the equip menu's slots are tagged.
    static readonly string[] EquipTags = { "Helm", "Chest", "Leggings", "Cape", "Ring", "Weapon", "Alt Weapon", "Shield" };

    #region Helpers
    const BindingFlags AnyField = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    static FieldInfo Field(Type t, string name)
    {
        for (; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, AnyField);
            if (f != null) return f;
        }
        throw new MissingFieldException(name);
    }

    /// <summary>Sets a (private, serialized) field, as the inspector would.</summary>
    public static T Set<T>(T obj, string field, object value) where T : class
    {
        Field(obj.GetType(), field).SetValue(obj, value);
        return obj;
    }

    /// <summary>Reads a (private) field.</summary>
    public static V Get<V>(object obj, string field) => (V)Field(obj.GetType(), field).GetValue(obj);

    static T Asset<T>(string name) where T : ScriptableObject
    {
        T a = ScriptableObject.CreateInstance<T>();
        a.name = name;
        return a;
    }

    static GameObject Go(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent) go.transform.SetParent(parent, false);
        foreach (Type c in components) go.AddComponent(c);
        return go;
    }

    static GameObject Ui(string name, Transform parent, params Type[] components) => Placeholders.Ui(name, parent, components);

    /// <summary>A scene root, inactive until the scene is switched on.</summary>
    static GameObject Root(string name, bool ui = false)
    {
        GameObject go = ui ? Ui(name, null, typeof(Canvas)) : new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static GameObject At(GameObject go, float x, float y, float z)
    {
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject Layer(GameObject go, int layer)
    {
        go.layer = layer;
        return go;
    }

    static BoxCollider Box(GameObject go, Vector3 size, Vector3 center, bool trigger = false)
    {
        BoxCollider b = go.AddComponent<BoxCollider>();
        b.size = size; b.center = center; b.isTrigger = trigger;
        return b;
    }

    static SphereCollider Sphere(GameObject go, float radius, Vector3 center, bool trigger = false)
    {
        SphereCollider s = go.AddComponent<SphereCollider>();
        s.radius = radius; s.center = center; s.isTrigger = trigger;
        return s;
    }

    static Rigidbody Body(GameObject go, bool kinematic)
    {
        Rigidbody rb = go.AddComponent<Rigidbody>();
        rb.isKinematic = kinematic;
        rb.useGravity = !kinematic;
        return rb;
    }

    static MenuElement Menu(string name, Transform parent, bool enabled = false)
    {
        MenuElement m = Ui(name, parent, typeof(CanvasGroup)).AddComponent<MenuElement>();
        m.isEnabled = enabled;
        Set(m, "_canvasGroup", m.GetComponent<CanvasGroup>());
        Set(m, "lerpType", Enum.Parse(typeof(MenuElement).GetNestedType("LerpType", BindingFlags.NonPublic), "Fade"));
        Set(m, "lerpSpeed", 10f); // panels fade in and out
        return m;
    }

    static Button Btn(string name, Transform parent, UnityAction onClick = null)
    {
        Button b = Ui(name, parent, typeof(Image)).AddComponent<Button>();
        b.targetGraphic = b.GetComponent<Image>();
        b.gameObject.AddComponent<ButtonSound>(); // hover and click sounds
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    static Slider Slide(string name, Transform parent, float min, float max, float value)
    {
        Slider s = (Slider)Placeholders.Make(typeof(Slider), parent.gameObject, name);
        s.minValue = min; s.maxValue = max; s.value = value;
        return s;
    }

    static T[] Array<T>(int n, Func<int, T> make)
    {
        T[] a = new T[n];
        for (int i = 0; i < n; i++) a[i] = make(i);
        return a;
    }

    static SkinnedMeshRenderer Skinned(string name, Transform parent, int materials)
    {
        SkinnedMeshRenderer r = Go(name, parent).AddComponent<SkinnedMeshRenderer>();
        r.sharedMaterials = Array(materials, i => new Material(Shader.Find("Unlit/ColorAdjust")) { name = name + "_mat" + i });
        return r;
    }

    static MeshRenderer Mesh(string name, Transform parent)
    {
        GameObject go = Go(name, parent, typeof(MeshFilter));
        MeshRenderer r = go.AddComponent<MeshRenderer>();
        r.sharedMaterials = new[] { new Material(Shader.Find("Unlit/ColorAdjust")) { name = name + "_mat" } };
        return r;
    }

    static AnimationEvent Ev(float time, string function, float arg = 0f)
        => new AnimationEvent { time = time, functionName = function, floatParameter = arg, intParameter = (int)arg };

    static AnimationClip Clip(string name, float length, bool loop, params AnimationEvent[] events)
    {
        AnimationClip c = new AnimationClip { name = name, length = length, isLooping = loop };
        c.events = events;
        return c;
    }
    #endregion

    #region Entry points
    /// <summary>Assets and prefab templates (once per engine reset).</summary>
    public static World BuildAssets()
    {
        World w = World = new World();
        w._prefabRoot = new GameObject("_prefabs");
        w._prefabRoot.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(w._prefabRoot);
        Build_Assets(w);
        Build_Prefabs(w);
        return w;
    }

    static World Current() => World != null && World._prefabRoot ? World : BuildAssets();

    /// <summary>Character input, the game's main loop and everything the main menu scene holds.</summary>
    public static World BuildMainMenu() => Build_MainMenu(Current());

    /// <summary>The field scene (made the active scene, so the spawned player lands in it).</summary>
    public static World BuildField() => Build_Field(Current());

    /// <summary>
    /// Plays a character as the program does: main menu, a character made in the first slot through the
    /// creation handlers when the slot is empty, the slot selected, the field built, then Play
    /// (host mode). Steps until the local player is in game.
    /// </summary>
    public static Player EnterGame(string nickname = "Tester")
    {
        World w = BuildMainMenu();
        EngineHost.Step();
        w._mainMenu.Set_MenuCondition(MainMenuCondition.CharacterSelect);
        Click(w._select._characterSelectEntries[0]._characterFileSelectButton);
        EngineHost.Step();
        if (w._profiles._characterFile._isEmptySlot)
        {
            Click(Get<Button>(w._select, "_createButton"));
            EngineHost.Step();
            Get<InputField>(w._creation, "_characterNameInputField").text = nickname;
            EngineHost.Step();
            Click(Get<Button>(w._creation, "_createCharacterButton"));
            Click(w._select._characterSelectEntries[0]._characterFileSelectButton);
            EngineHost.Step();
        }
        BuildField();
        Click(Get<Button>(w._select, "_playButton"));
        return WaitForPlayer();
    }

    /// <summary>A click on a button, sent as the event system sends it: to every click handler on the button's object
    /// (the button, its ButtonSound) that is active and enabled when the click comes; the button runs onClick when interactable.</summary>
    public static void Click(Button button)
    {
        IPointerClickHandler[] handlers = System.Array.FindAll(button.gameObject.GetComponents<IPointerClickHandler>(), h => !(h is Behaviour b) || b.isActiveAndEnabled);
        foreach (IPointerClickHandler h in handlers) h.OnPointerClick(null);
    }

    /// <summary>Steps until the local player is in game, then past the HUD's login buffer.</summary>
    public static Player WaitForPlayer()
    {
        for (int i = 0; i < 200 && !(Player._mainPlayer && Player._mainPlayer._currentGameCondition == GameCondition.In_Game); i++)
            EngineHost.Step();
        EngineHost.Step(80); // the HUD's login buffer (1.45 s)
        return Player._mainPlayer;
    }

    public static void StopHost()
    {
        if (World != null && World._network && World._network.isNetworkActive) World._network.StopHost();
    }
    #endregion
}
