// Stand-in for the Unity engine (UnityEngine): Animator with a current state per layer, parameters, clip events sent to its GameObject,
// and clip curves that key a component's enabled flag.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public string functionName = "";
        public float time;
        public float floatParameter;
        public int intParameter;
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        readonly Keyframe[] _keys;
        public AnimationCurve(params Keyframe[] keys) { _keys = (Keyframe[])keys.Clone(); System.Array.Sort(_keys, (a, b) => a.time.CompareTo(b.time)); }

        // A flag curve steps: the value of the last key at or before the time (the first key's before it).
        internal float Internal_Step(float time)
        {
            float v = _keys.Length > 0 ? _keys[0].value : 0f;
            foreach (Keyframe k in _keys) if (k.time <= time) v = k.value;
            return v;
        }
    }

    // Built by the host: name (= state name), length in seconds, looping, events.
    public class AnimationClip : Object
    {
        public float length = 1f;
        public bool isLooping;
        List<AnimationEvent> _events = new List<AnimationEvent>();
        public AnimationEvent[] events
        {
            get { return _events.ToArray(); }
            set { _events = new List<AnimationEvent>(value ?? new AnimationEvent[0]); _events.Sort((a, b) => a.time.CompareTo(b.time)); }
        }
        internal List<AnimationEvent> Internal_Events { get { return _events; } }

        // Only "m_Enabled" is keyed: the component of the type on the object at the path below the animator ("" is its own).
        internal readonly List<(string path, Type type, AnimationCurve curve)> Internal_Curves = new List<(string path, Type type, AnimationCurve curve)>();
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            if (propertyName != "m_Enabled") throw new NotSupportedException("the stand-in keys m_Enabled only: " + propertyName);
            Internal_Curves.Add((relativePath ?? "", type, curve));
        }
    }

    // Built by the host: the clips (a state plays the clip of the same name) and optionally each layer's default state.
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
        public string[] layerDefaultStates = new string[0];
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name, m_Layer;
        public bool IsName(string name) { return m_Name != null && (name == m_Name || name == m_Layer + "." + m_Name); }
    }

    public class Animator : Behaviour
    {
        static readonly List<Animator> s_all = new List<Animator>();
        public Animator() { s_all.Add(this); }

        sealed class Layer { public string state = ""; public float time; public int version; }

        [SerializeField] RuntimeAnimatorController m_Controller;
        float _speed = 1f;
        bool _init;
        readonly List<Layer> _layers = new List<Layer>();
        readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();

        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; _init = false; } }
        public float speed { get { return _speed; } set { _speed = value; } }

        void Init()
        {
            if (_init) return;
            _init = true;
            _layers.Clear();
            string[] defaults = m_Controller != null ? m_Controller.layerDefaultStates ?? new string[0] : new string[0];
            for (int i = 0; i < Math.Max(1, defaults.Length); i++) _layers.Add(new Layer { state = i < defaults.Length ? defaults[i] ?? "" : "" });
        }
        Layer GetLayer(int index)
        {
            Init();
            if (index < 0) index = 0;
            while (_layers.Count <= index) _layers.Add(new Layer());
            return _layers[index];
        }
        AnimationClip FindClip(string state)
        {
            if (m_Controller == null || m_Controller.animationClips == null) return null;
            foreach (AnimationClip c in m_Controller.animationClips) if (c != null && c.name == state) return c;
            return null;
        }
        float Length(AnimationClip clip) { return clip != null && clip.length > 0f ? clip.length : 1f; }

        // A state name that is empty matches no state: nothing changes (Unity warns and ignores it).
        void GoTo(string state, int layer, float seconds)
        {
            if (string.IsNullOrEmpty(state)) return;
            Layer l = GetLayer(layer);
            l.state = state; l.time = seconds; l.version++;
        }

        // The fade is not blended: the state switches at once and restarts (or starts at the given offset).
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity, float normalizedTransitionTime = 0f)
        {
            float off = float.IsNegativeInfinity(normalizedTimeOffset) ? 0f : normalizedTimeOffset;
            GoTo(stateName, layer, off * Length(FindClip(stateName)));
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Layer l = GetLayer(layerIndex);
            return new AnimatorStateInfo { m_Name = l.state, m_Layer = layerIndex == 0 ? "Base Layer" : "Layer " + layerIndex };
        }

        public void SetBool(string name, bool value) { _bools[StringToHash(name)] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { bool v; return _bools.TryGetValue(id, out v) && v; }

        // CRC32 of the UTF-8 name, as Unity's hashes.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        // Called by the core once per frame after coroutines: advances every enabled Animator on an active object.
        internal static void Internal_UpdateAll(float dt)
        {
            s_all.RemoveAll(a => a == null);
            foreach (Animator a in s_all.ToArray())
                if (a != null && a.enabled && a.gameObject != null && a.gameObject.activeInHierarchy) a.Advance(dt * a._speed);
        }

        // Each layer's time moves by step; clip events whose time is passed fire (a state's first step includes time 0;
        // looping clips wrap and fire again). A non-looping clip holds its end pose (normalizedTime goes past 1, as in Unity).
        void Advance(float step)
        {
            Init();
            for (int i = 0; i < _layers.Count; i++)
            {
                Layer l = _layers[i];
                if (l.state.Length == 0) continue;
                AnimationClip clip = FindClip(l.state);
                float t0 = l.time, t1 = t0 + step, len = Length(clip);
                l.time = t1;
                if (clip == null || step <= 0f) continue;
                ApplyCurves(clip, clip.isLooping ? t1 % len : Math.Min(t1, len));
                int version = l.version;
                List<AnimationEvent> evs = new List<AnimationEvent>(clip.Internal_Events);
                int lastLoop = clip.isLooping ? (int)Math.Floor(t1 / len) : 0;
                for (int k = clip.isLooping ? (int)Math.Floor(t0 / len) : 0; k <= lastLoop; k++)
                    foreach (AnimationEvent e in evs)
                    {
                        if (!clip.isLooping && e.time > len) continue;
                        float t = k * len + e.time;
                        if ((t > t0 || (t == 0f && t0 == 0f)) && t <= t1)
                        {
                            Fire(e);
                            if (this == null || !enabled || !gameObject.activeInHierarchy || l.version != version || !ReferenceEquals(_layers.Count > i ? _layers[i] : null, l)) goto nextLayer;
                        }
                    }
                nextLayer:;
            }
        }

        void ApplyCurves(AnimationClip clip, float time)
        {
            foreach (var (path, type, curve) in clip.Internal_Curves)
            {
                GameObject target = gameObject;
                foreach (string name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                    target = target?.transform.m_Children.Find(ch => ch.name == name)?.gameObject;
                Component c = target != null ? target.GetComponent(type) : null;
                bool on = curve.Internal_Step(time) != 0f;
                if (c is Behaviour b) b.enabled = on;
                else if (c is Collider col) col.enabled = on;
            }
        }

        // Calls the method on every MonoBehaviour of the object, passing the event parameter matching its parameter type.
        void Fire(AnimationEvent e)
        {
            if (string.IsNullOrEmpty(e.functionName)) return;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
            {
                if (mb == null) continue;
                MethodInfo method = null;
                for (Type t = mb.GetType(); t != null && method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(flags))
                        if (m.Name == e.functionName && m.GetParameters().Length <= 1) { method = m; break; }
                if (method == null) continue;
                ParameterInfo[] ps = method.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    Type pt = ps[0].ParameterType;
                    object arg;
                    if (pt == typeof(float)) arg = e.floatParameter;
                    else if (pt == typeof(int)) arg = e.intParameter;
                    else if (pt.IsEnum) arg = Enum.ToObject(pt, e.intParameter);
                    else if (pt == typeof(AnimationEvent)) arg = e;
                    else continue;
                    args = new[] { arg };
                }
                try { method.Invoke(mb, args); }
                catch (TargetInvocationException ex) { ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); }
            }
        }
    }
}
