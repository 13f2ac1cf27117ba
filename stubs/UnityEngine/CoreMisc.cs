// Stand-in for the Unity engine (UnityEngine): Random, Input/KeyCode, Debug, Application, JsonUtility, Resources, Screen, Cursor, enums and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random(0);
        public static void InitState(int seed) { s_Rng = new System.Random(seed); }
        public static float value => (float)s_Rng.NextDouble();
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)s_Rng.NextDouble() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : s_Rng.Next(minInclusive, maxExclusive);
        public static Vector3 insideUnitSphere { get { Vector3 v; do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f); return v; } }
        public static Vector2 insideUnitCircle { get { Vector2 v; do v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f); return v; } }
        public static Vector3 onUnitSphere { get { Vector3 v; do v = insideUnitSphere; while (v.sqrMagnitude < 1e-6f); return v.normalized; } }
        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
        public static Quaternion rotationUniform => rotation;
        public static Color ColorHSV() => Color.HSVToRGB(value, value, value);
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
        AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7,
        JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15,
        JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        internal static Vector3 s_Mouse;
        internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        internal static void SetKey(KeyCode k, bool held)
        {
            if (held) { if (s_Held.Add(k)) s_Down.Add(k); }
            else if (s_Held.Remove(k)) s_Up.Add(k);
        }
        internal static void EndFrame() { s_Down.Clear(); s_Up.Clear(); }
        internal static void Reset() { s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_Axes.Clear(); s_Mouse = Vector3.zero; }

        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);
        public static bool GetKey(string name) => GetKey(Parse(name));
        public static bool GetKeyDown(string name) => GetKeyDown(Parse(name));
        public static bool GetKeyUp(string name) => GetKeyUp(Parse(name));
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition => s_Mouse;
        public static Vector2 mouseScrollDelta => new Vector2(0f, s_Axes.TryGetValue("Mouse ScrollWheel", out float v) ? v : 0f);
        public static bool mousePresent => true;
        public static bool anyKey => s_Held.Count > 0;
        public static bool anyKeyDown => s_Down.Count > 0;
        public static string inputString => "";
        public static int touchCount => 0;
        public static void ResetInputAxes() { s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); }

        public static float GetAxisRaw(string axisName)
        {
            if (s_Axes.TryGetValue(axisName, out float v)) return v;
            switch (axisName)
            {
                case "Horizontal": return (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1f : 0f);
                case "Vertical": return (GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow) ? 1f : 0f);
                default: return 0f;
            }
        }
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);
        static KeyCode Button(string b)
        {
            switch (b) { case "Jump": return KeyCode.Space; case "Fire1": return KeyCode.Mouse0; case "Fire2": return KeyCode.Mouse1; case "Fire3": return KeyCode.Mouse2; case "Submit": return KeyCode.Return; case "Cancel": return KeyCode.Escape; default: return KeyCode.None; }
        }
        public static bool GetButton(string b) => GetKey(Button(b));
        public static bool GetButtonDown(string b) => GetKeyDown(Button(b));
        public static bool GetButtonUp(string b) => GetKeyUp(Button(b));
        static KeyCode Parse(string name)
        {
            string n = name.Replace(" ", "").ToLowerInvariant();
            if (n.Length == 1 && char.IsDigit(n[0])) return KeyCode.Alpha0 + (n[0] - '0');
            if (n.StartsWith("mouse") && n.Length == 6 && char.IsDigit(n[5])) return KeyCode.Mouse0 + (n[5] - '0');
            switch (n) { case "up": return KeyCode.UpArrow; case "down": return KeyCode.DownArrow; case "left": return KeyCode.LeftArrow; case "right": return KeyCode.RightArrow; case "enter": return KeyCode.Return; case "leftctrl": return KeyCode.LeftControl; case "rightctrl": return KeyCode.RightControl; }
            return Enum.TryParse(n, true, out KeyCode k) ? k : KeyCode.None;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        public static bool developerConsoleVisible { get; set; }
        static void Out(string level, object m) { if (EngineHost.Verbose) Console.Error.WriteLine(level + m); }
        public static void Log(object message) => Out("", message);
        public static void Log(object message, Object context) => Out("", message);
        public static void LogFormat(string format, params object[] args) => Out("", string.Format(format, args));
        public static void LogWarning(object message) => Out("Warning: ", message);
        public static void LogWarning(object message, Object context) => Out("Warning: ", message);
        public static void LogWarningFormat(string format, params object[] args) => Out("Warning: ", string.Format(format, args));
        public static void LogError(object message) { string s = message?.ToString() ?? "Null"; EngineHost.Errors.Add(s); Console.Error.WriteLine("Error: " + s); }
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception e) { EngineHost.Errors.Add(e.ToString()); Console.Error.WriteLine("Exception: " + e); }
        public static void LogException(Exception e, Object context) => LogException(e);
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void Break() { }
    }

    public enum RuntimePlatform { WindowsPlayer = 2, LinuxPlayer = 13, OSXPlayer = 1, WindowsEditor = 7 }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string dataPath => AppContext.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string temporaryCachePath => Path.GetTempPath();
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isFocused => true;
        public static bool isBatchMode => true;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string version => "1.0";
        public static string productName => "Game";
        public static string companyName => "";
        public static string unityVersion => "2021.3";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static event Action quitting;
        public static void Quit() { Quit(0); }
        public static void Quit(int exitCode)
        {
            if (EngineHost.QuitRequested) return;
            EngineHost.QuitRequested = true;
            quitting?.Invoke();
        }
        public static void OpenURL(string url) { }
    }

    public static class JsonUtility
    {
        static JsonSerializerOptions s_Opts, s_Pretty;
        static JsonSerializerOptions Options(bool pretty)
        {
            if (s_Opts == null)
            {
                var resolver = new DefaultJsonTypeInfoResolver();
                resolver.Modifiers.Add(Modify);
                s_Opts = new JsonSerializerOptions { TypeInfoResolver = resolver, NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals, MaxDepth = 64 };
                s_Pretty = new JsonSerializerOptions(s_Opts) { WriteIndented = true };
            }
            return pretty ? s_Pretty : s_Opts;
        }
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(Object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                        && !typeof(Object).IsAssignableFrom(f.FieldType) && CoreClone.IsCopyable(f.FieldType, false) && !IsObjectCollection(f.FieldType))
                        yield return f;
        }
        static bool IsObjectCollection(Type t) => (t.IsArray && typeof(Object).IsAssignableFrom(t.GetElementType())) || (t.IsGenericType && typeof(Object).IsAssignableFrom(t.GetGenericArguments()[0]));
        static void Modify(JsonTypeInfo ti)
        {
            if (ti.Kind != JsonTypeInfoKind.Object) return;
            Type type = ti.Type;
            ti.Properties.Clear();
            foreach (FieldInfo f in Fields(type))
            {
                FieldInfo fi = f;
                JsonPropertyInfo p = ti.CreateJsonPropertyInfo(fi.FieldType, fi.Name);
                p.Get = o => fi.GetValue(o);
                p.Set = (o, v) => fi.SetValue(o, v);
                ti.Properties.Add(p);
            }
            if (!type.IsValueType && !type.IsAbstract && ti.CreateObject == null) ti.CreateObject = () => Activator.CreateInstance(type, true);
        }
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), Options(prettyPrint));
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            return JsonSerializer.Deserialize(json, type, Options(false));
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            using (JsonDocument doc = JsonDocument.Parse(json))
                foreach (FieldInfo f in Fields(objectToOverwrite.GetType()))
                    if (doc.RootElement.TryGetProperty(f.Name, out JsonElement e))
                        f.SetValue(objectToOverwrite, e.Deserialize(f.FieldType, Options(false)));
        }
    }

    public static class Resources
    {
        public static Object[] FindObjectsOfTypeAll(Type type) { var r = new List<Object>(); foreach (Object o in Object.Internal_All<Object>()) if (type.IsInstanceOfType(o)) r.Add(o); return r.ToArray(); }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => new List<T>(Object.Internal_All<T>()).ToArray();
        public static T Load<T>(string path) where T : Object => null;
        public static Object Load(string path) => null;
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public struct Resolution { public int width, height; public int refreshRate; public override string ToString() => width + " x " + height; }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static float dpi => 96f;
        public static bool fullScreen { get; set; }
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static Resolution[] resolutions => new[] { currentResolution };
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }
    [Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public abstract class PropertyAttribute : Attribute { public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeReference : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class MinAttribute : PropertyAttribute { public readonly float min; public MinAttribute(float min) { this.min = min; } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : PropertyAttribute { public readonly int minLines, maxLines; public TextAreaAttribute() { minLines = 3; maxLines = 3; } public TextAreaAttribute(int minLines, int maxLines) { this.minLines = minLines; this.maxLines = maxLines; } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : PropertyAttribute { public readonly int lines; public MultilineAttribute() { lines = 3; } public MultilineAttribute(int lines) { this.lines = lines; } }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)] public class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute() { height = 8f; } public SpaceAttribute(float height) { this.height = height; } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class ColorUsageAttribute : PropertyAttribute { public ColorUsageAttribute(bool showAlpha) { } public ColorUsageAttribute(bool showAlpha, bool hdr) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public readonly string menuItem; public ContextMenu(string itemName) { menuItem = itemName; } public ContextMenu(string itemName, bool isValidateFunction) : this(itemName) { } public ContextMenu(string itemName, bool isValidateFunction, int priority) : this(itemName) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class ContextMenuItemAttribute : PropertyAttribute { public ContextMenuItemAttribute(string name, string function) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } public string fileName { get; set; } public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteAlways : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class SelectionBaseAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DefaultExecutionOrder : Attribute { public int order { get; } public DefaultExecutionOrder(int order) { this.order = order; } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class HelpURLAttribute : Attribute { public HelpURLAttribute(string url) { } }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute { public string oldName { get; } public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; } }
}

namespace UnityEngine.AI
{
    // The game only names this namespace in using directives.
    public static class NavMesh { public const int AllAreas = -1; }
}
