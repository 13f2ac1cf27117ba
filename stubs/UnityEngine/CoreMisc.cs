// Stand-in for the Unity engine (UnityEngine): Random, Input/KeyCode, Debug, Application, Resources, enums and attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// The generator starts from a fixed seed of 0, so every run repeats the same numbers until
        /// InitState is called; Unity seeds it differently each run.
        /// </summary>
        static System.Random s_Rng = new System.Random(0);
        public static void InitState(int seed) { s_Rng = new System.Random(seed); }
        /// <summary>
        /// NextDouble stays below 1, so maxInclusive is never returned here, though Unity can
        /// return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)s_Rng.NextDouble() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : s_Rng.Next(minInclusive, maxExclusive);
        public static Vector3 insideUnitSphere { get { Vector3 v; do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f); return v; } }
    }

    public enum KeyCode
    {
        Tab = 9, Space = 32,
        Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54,
        A = 97, D = 100, E = 101, N = 110, Q = 113, R = 114, S = 115, T = 116, W = 119, Z = 122,
        F5 = 286, F6 = 287, LeftShift = 304,
        Mouse0 = 323, Mouse1 = 324,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>();
        internal static Vector3 s_Mouse;
        internal static void SetKey(KeyCode k, bool held)
        {
            if (held) { if (s_Held.Add(k)) s_Down.Add(k); }
            else s_Held.Remove(k);
        }
        internal static void EndFrame() { s_Down.Clear(); }
        internal static void Reset() { s_Held.Clear(); s_Down.Clear(); s_Mouse = Vector3.zero; }

        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition => s_Mouse;
    }

    public static class Debug
    {
        /// <summary>
        /// Log and LogWarning drop the message in this stub, while Unity writes it to the console
        /// and log.
        /// </summary>
        public static void Log(object message) { }
        public static void LogWarning(object message) { }
        public static void LogError(object message) { string s = message?.ToString() ?? "Null"; EngineHost.Errors.Add(s); Console.Error.WriteLine("Error: " + s); }
        public static void LogException(Exception e) { EngineHost.Errors.Add(e.ToString()); Console.Error.WriteLine("Exception: " + e); }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                // The folder comes from GAME_DATA_DIR or a folder under the user's home and is
                // created on each read, while Unity uses its own folder for each platform.
                string p = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game");
                Directory.CreateDirectory(p);
                return p;
            }
        }
    }

    public static class Resources
    {
        public static Object[] FindObjectsOfTypeAll(Type type) { var r = new List<Object>(); foreach (Object o in Object.Internal_All<Object>()) if (type.IsInstanceOfType(o)) r.Add(o); return r.ToArray(); }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }

    public abstract class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : PropertyAttribute { public readonly int minLines, maxLines; public TextAreaAttribute() { minLines = 3; maxLines = 3; } public TextAreaAttribute(int minLines, int maxLines) { this.minLines = minLines; this.maxLines = maxLines; } }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)] public class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute() { height = 8f; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } public string fileName { get; set; } public int order { get; set; } }
}

namespace UnityEngine.AI
{
    // The game only names this namespace in using directives; a namespace needs a type to exist in the assembly.
    public static class NavMesh { }
}
