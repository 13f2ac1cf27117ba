// Stand-in for the Unity engine (UnityEngine): MonoBehaviour lifecycle, messages by name, coroutines, Invoke timers, Time, frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_OnEnableCalled, m_Started, m_StartQueued;

        public Coroutine StartCoroutine(IEnumerator routine) => CoreWorld.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo mi = CoreWorld.FindMessage(GetType(), methodName, value, value != null);
            if (mi == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object r = CoreWorld.InvokeRaw(mi, this, value, value != null);
            return r is IEnumerator e ? CoreWorld.StartCoroutine(this, e, methodName) : null;
        }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in CoreWorld.s_Coroutines) if (c.m_Owner == this && c.m_Root == routine) c.Stop(); }
        public void StopCoroutine(string methodName) { foreach (Coroutine c in CoreWorld.s_Coroutines) if (c.m_Owner == this && c.m_MethodName == methodName) c.Stop(); }
        public void StopAllCoroutines() => CoreWorld.StopCoroutines(this);

        public void Invoke(string methodName, float time) => CoreWorld.s_Invokes.Add(new CoreWorld.InvokeEntry { owner = this, name = methodName, due = Time.s_Time + time, rate = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => CoreWorld.s_Invokes.Add(new CoreWorld.InvokeEntry { owner = this, name = methodName, due = Time.s_Time + time, rate = repeatRate });
        public void CancelInvoke(string methodName) { foreach (var e in CoreWorld.s_Invokes) if (e.owner == this && e.name == methodName) e.cancelled = true; }
        public bool IsInvoking(string methodName) { foreach (var e in CoreWorld.s_Invokes) if (e.owner == this && !e.cancelled && e.name == methodName) return true; return false; }
        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds }
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal bool m_Done;
        internal Wait m_Wait;
        internal int m_YieldFrame;
        internal double m_ResumeTime;

        internal void Stop() { m_Done = true; }
        internal bool OwnerRunning => !m_Owner.m_Destroyed && m_Owner.m_GameObject.activeInHierarchy;

        internal void Advance()
        {
            if (m_Done) return;
            bool moved;
            try { moved = m_Root.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); m_Done = true; return; }
            if (m_Done) return;
            if (!moved) { m_Done = true; return; }
            m_YieldFrame = Time.frameCount;
            // Only WaitForSeconds is told apart here, and any other yielded value resumes on the
            // next frame, unlike Unity, which runs a yielded IEnumerator as a nested coroutine,
            // waits for a yielded Coroutine to finish, and resumes WaitForFixedUpdate and
            // WaitForEndOfFrame at those points of the frame.
            if (m_Root.Current is WaitForSeconds ws) { m_Wait = Wait.Seconds; m_ResumeTime = Time.s_Time + ws.m_Seconds; }
            else m_Wait = Wait.Frame;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }

    public static class Time
    {
        /// <summary>
        /// Every frame here advances game time by exactly 0.02 seconds and runs exactly one
        /// FixedUpdate pass and one physics step, unlike Unity, where deltaTime follows the real
        /// time each frame took, scaled by timeScale, and a frame may run zero or several fixed
        /// steps.
        /// </summary>
        internal const float kFrame = 0.02f;
        internal static double s_Time;
        internal static int s_Frame;
        public static float fixedDeltaTime => kFrame;
        public static float deltaTime => inFixedTimeStep ? fixedDeltaTime : kFrame;
        public static float unscaledDeltaTime => kFrame;
        public static float time => (float)s_Time;
        public static int frameCount => s_Frame;
        public static bool inFixedTimeStep { get; internal set; }
        internal static void Reset() { s_Time = 0; s_Frame = 0; inFixedTimeStep = false; }
    }

    /// <summary>The host's part of the stand-in: advances frames and sets input. Not part of Unity's API.</summary>
    public static class EngineHost
    {
        public static event Action EndOfFrame;
        /// <summary>Messages of Debug.LogError/LogException since the last Reset.</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>When true, Debug.Log/LogWarning are written to standard error (errors always are).</summary>
        /// <summary>Other stand-in parts may add their own reset here (kept across resets).</summary>
        internal static event Action Internal_OnReset;

        public static void Step() => CoreWorld.Frame();
        public static void Step(int frames) { for (int i = 0; i < frames; i++) CoreWorld.Frame(); }
        public static void SetKey(KeyCode key, bool held) => Input.SetKey(key, held);
        public static void SetMousePosition(Vector3 p) => Input.s_Mouse = p;
        public static void Reset()
        {
            CoreWorld.ResetWorld();
            Time.Reset();
            Input.Reset();
            Random.InitState(0);
            CoreScenes.ResetScenes();
            Internal_OnReset?.Invoke();
            Errors.Clear();
        }
        internal static void RaiseEndOfFrame() => EndOfFrame?.Invoke();
    }

    internal static class CoreWorld
    {
        internal sealed class InvokeEntry { public MonoBehaviour owner; public string name; public double due; public float rate; public bool cancelled; }

        internal static readonly List<Object> s_Live = new List<Object>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        internal static readonly List<KeyValuePair<Object, double>> s_TimedDestroy = new List<KeyValuePair<Object, double>>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();

        // ---- messages by name ----
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
        static MethodInfo[] Methods(Type t, string name)
        {
            if (!s_Methods.TryGetValue(t, out var byName)) s_Methods[t] = byName = new Dictionary<string, MethodInfo[]>();
            if (byName.TryGetValue(name, out var r)) return r;
            var l = new List<MethodInfo>();
            for (Type x = t; x != null && x != typeof(MonoBehaviour) && x != typeof(ScriptableObject) && x != typeof(Object); x = x.BaseType)
                foreach (MethodInfo m in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) l.Add(m);
            return byName[name] = l.ToArray();
        }
        internal static MethodInfo FindMessage(Type t, string name, object arg, bool hasArg)
        {
            MethodInfo[] ms = Methods(t, name);
            if (ms.Length == 0) return null;
            if (hasArg && arg != null) foreach (MethodInfo m in ms) { var p = m.GetParameters(); if (p.Length == 1 && p[0].ParameterType.IsInstanceOfType(arg)) return m; }
            foreach (MethodInfo m in ms) if (m.GetParameters().Length == 0) return m;
            if (arg == null) foreach (MethodInfo m in ms) if (!m.GetParameters()[0].ParameterType.IsValueType || !hasArg) return m;
            return null;
        }
        internal static object InvokeRaw(MethodInfo mi, object target, object arg, bool hasArg)
        {
            var ps = mi.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try { return mi.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }
        internal static bool CallMessage(object target, MethodInfo mi, object arg, bool hasArg)
        {
            object r = InvokeRaw(mi, target, arg, hasArg);
            if (r is IEnumerator e && target is MonoBehaviour mb && typeof(IEnumerator).IsAssignableFrom(mi.ReturnType)) StartCoroutine(mb, e, mi.Name);
            return true;
        }
        internal static void Call(object target, string name)
        {
            MethodInfo mi = FindMessage(target.GetType(), name, null, false);
            if (mi != null && mi.GetParameters().Length == 0) CallMessage(target, mi, null, false);
        }
        internal static bool Send(GameObject go, string name, object arg, bool hasArg, SendMessageOptions opt)
        {
            bool any = false;
            if ((object)go != null && !go.m_Destroyed && go.activeInHierarchy)
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                    MethodInfo mi = FindMessage(mb.GetType(), name, arg, hasArg);
                    if (mi != null) { any = true; CallMessage(mb, mi, arg, hasArg); }
                }
            if (!any && opt == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
            return any;
        }

        // ---- lifecycle ----
        internal static Component CreateComponentRaw(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
            return c;
        }
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.m_Destroyed) ActivateBehaviour(mb);
            }
            foreach (Transform ch in go.m_Transform.m_Children.ToArray())
                if (!ch.m_Destroyed && ReferenceEquals(ch.m_Parent, go.m_Transform) && ch.m_GameObject.m_ActiveSelf) Activate(ch.m_GameObject);
        }
        internal static void ActivateBehaviour(MonoBehaviour mb)
        {
            if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
            if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
            if (mb.m_Enabled && !mb.m_OnEnableCalled) EnableBehaviour(mb);
        }
        static void EnableBehaviour(MonoBehaviour mb)
        {
            mb.m_OnEnableCalled = true;
            Call(mb, "OnEnable");
            if (!mb.m_Started && !mb.m_StartQueued) { mb.m_StartQueued = true; s_PendingStart.Add(mb); }
        }
        static void DisableBehaviour(MonoBehaviour mb)
        {
            mb.m_OnEnableCalled = false;
            Call(mb, "OnDisable");
        }
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                {
                    StopCoroutines(mb);
                    if (mb.m_OnEnableCalled) DisableBehaviour(mb);
                }
            foreach (Transform ch in go.m_Transform.m_Children.ToArray())
                if (!ch.m_Destroyed && ch.m_GameObject.m_ActiveSelf) Deactivate(ch.m_GameObject);
        }
        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || mb.m_Destroyed || (object)mb.m_GameObject == null || !mb.m_Awoken || !mb.m_GameObject.activeInHierarchy) return;
            if (mb.m_Enabled && !mb.m_OnEnableCalled) EnableBehaviour(mb);
            else if (!mb.m_Enabled && mb.m_OnEnableCalled) DisableBehaviour(mb);
        }
        static void EnsureStarted(MonoBehaviour mb)
        {
            if (mb.m_Started) return;
            mb.m_Started = true;
            Call(mb, "Start");
        }
        internal static void StopCoroutines(MonoBehaviour mb) { foreach (Coroutine c in s_Coroutines) if (c.m_Owner == mb) c.Stop(); }

        // ---- destroy ----
        internal static void DestroyNow(Object o)
        {
            if ((object)o == null || o.m_Destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                DestroyTree(go);
                Transform t = go.m_Transform;
                if ((object)t.m_Parent != null) { t.m_Parent.m_Children.Remove(t); }
            }
            else if (o is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb) DestroyBehaviour(mb);
                c.m_Destroyed = true;
                c.m_GameObject?.m_Components.Remove(c);
            }
            else
            {
                o.m_Destroyed = true;
                if (o is ScriptableObject) { Call(o, "OnDisable"); Call(o, "OnDestroy"); }
            }
        }
        static void DestroyTree(GameObject go)
        {
            if (go.m_Destroyed) return;
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb) DestroyBehaviour(mb);
                c.m_Destroyed = true;
            }
            foreach (Transform ch in go.m_Transform.m_Children.ToArray()) DestroyTree(ch.m_GameObject);
        }
        static void DestroyBehaviour(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            StopCoroutines(mb);
            if (mb.m_OnEnableCalled) DisableBehaviour(mb);
            foreach (var e in s_Invokes) if (e.owner == mb) e.cancelled = true;
            mb.m_Destroyed = true;
            if (mb.m_Awoken) Call(mb, "OnDestroy");
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("Coroutine routine is null"); return null; }
            if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = mb, m_Root = routine, m_MethodName = methodName };
            s_Coroutines.Add(c);
            c.Advance();
            return c;
        }
        static void RunCoroutines(Coroutine.Wait phase)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (!c.OwnerRunning) { c.Stop(); continue; }
                if (c.m_Wait != phase) continue;
                bool ready = Time.s_Frame > c.m_YieldFrame && (phase == Coroutine.Wait.Frame || Time.s_Time + 1e-5 >= c.m_ResumeTime);
                if (ready) c.Advance();
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }
        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.cancelled) continue;
                if (e.owner.m_Destroyed) { e.cancelled = true; continue; }
                if (Time.s_Time + 1e-5 < e.due) continue;
                if (e.rate > 0) e.due += e.rate; else if (e.rate == -1) e.cancelled = true; else e.due = Time.s_Time + 1e-4;
                MethodInfo mi = FindMessage(e.owner.GetType(), e.name, null, false);
                if (mi == null) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
                else CallMessage(e.owner, mi, null, false);
            }
            s_Invokes.RemoveAll(x => x.cancelled);
        }

        // ---- frame ----
        static void UpdatePhase(string name)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_OnEnableCalled) continue;
                MethodInfo[] ms = Methods(mb.GetType(), name);
                if (!mb.m_Started) EnsureStarted(mb);
                if (mb.m_Destroyed || !mb.m_OnEnableCalled) continue;
                foreach (MethodInfo m in ms) if (m.GetParameters().Length == 0) { CallMessage(mb, m, null, false); break; }
            }
        }
        internal static void Frame()
        {
            Time.s_Frame++;
            Time.s_Time += Time.kFrame;

            var starts = s_PendingStart.ToArray();
            s_PendingStart.Clear();
            foreach (MonoBehaviour mb in starts)
            {
                mb.m_StartQueued = false;
                if (!mb.m_Destroyed && mb.m_OnEnableCalled) EnsureStarted(mb);
            }

            Time.inFixedTimeStep = true;
            UpdatePhase("FixedUpdate");
            Physics.Internal_Simulate(Time.fixedDeltaTime);
            Time.inFixedTimeStep = false;

            UpdatePhase("Update");
            RunCoroutines(Coroutine.Wait.Frame);
            RunCoroutines(Coroutine.Wait.Seconds);
            RunInvokes();
            foreach (var kv in s_TimedDestroy.ToArray())
                if (Time.s_Time + 1e-5 >= kv.Value) { s_TimedDestroy.Remove(kv); Object.Destroy(kv.Key); }

            Animator.Internal_UpdateAll(Time.deltaTime);
            UpdatePhase("LateUpdate");
            EngineHost.RaiseEndOfFrame();
            ProcessDestroys();
            Input.EndFrame();
            Compact();
        }
        internal static void ProcessDestroys()
        {
            for (int guard = 0; s_PendingDestroy.Count > 0 && guard < 100; guard++)
            {
                var l = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in l) DestroyNow(o);
            }
        }
        static void Compact()
        {
            s_Live.RemoveAll(o => o.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }
        internal static void ResetWorld()
        {
            for (int pass = 0; pass < 5; pass++)
            {
                var roots = new List<GameObject>();
                foreach (Object o in s_Live) if (o is GameObject g && !g.m_Destroyed && (object)g.m_Transform.m_Parent == null) roots.Add(g);
                if (roots.Count == 0) break;
                foreach (GameObject g in roots) { try { DestroyNow(g); } catch (Exception e) { Debug.LogException(e); } }
            }
            foreach (Object o in s_Live) o.m_Destroyed = true;
            s_Live.Clear(); s_Behaviours.Clear(); s_PendingStart.Clear(); s_PendingDestroy.Clear(); s_TimedDestroy.Clear();
            s_Coroutines.Clear(); s_Invokes.Clear();
        }
    }
}
