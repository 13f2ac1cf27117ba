// Stand-in for the Unity engine (UnityEngine): Object (null rules), GameObject, Component, Behaviour, ScriptableObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Object
    {
        internal static int s_NextId;
        internal int m_InstanceID;
        internal bool m_Destroyed;
        internal bool m_DestroyPending;
        internal string m_Name = "";

        public Object() { m_InstanceID = ++s_NextId; CoreWorld.s_Live.Add(this); }

        public string name
        {
            get => this is Component c && (object)c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name;
            set { if (this is Component c && (object)c.m_GameObject != null) c.m_GameObject.m_Name = value; else m_Name = value; }
        }
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override int GetHashCode() => m_InstanceID;
        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && m_Destroyed;
        }
        static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) { CoreWorld.s_TimedDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t)); return; }
            if (obj.m_DestroyPending) return;
            obj.m_DestroyPending = true;
            CoreWorld.s_PendingDestroy.Add(obj);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            // The warning goes to Debug.LogWarning, which does nothing in this stub, so a non-root
            // target is skipped with no message; Unity shows the warning.
            if ((object)go.transform.m_Parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.m_Scene = CoreScenes.DontDestroyScene;
        }

        internal static IEnumerable<T> Internal_All<T>()
        {
            var live = CoreWorld.s_Live;
            for (int i = 0; i < live.Count; i++)
                if (!live[i].m_Destroyed && live[i] is T t) yield return t;
        }
        static bool IsFindable(Object o, bool includeInactive)
        {
            if (o.m_Destroyed) return false;
            if (o is Component c) return includeInactive || ((object)c.m_GameObject != null && c.m_GameObject.activeInHierarchy);
            if (o is GameObject g) return includeInactive || g.activeInHierarchy;
            return true;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var r = new List<T>();
            var live = CoreWorld.s_Live;
            for (int i = 0; i < live.Count; i++) if (live[i] is T t && IsFindable(t, includeInactive)) r.Add(t);
            return r.ToArray();
        }
        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            var live = CoreWorld.s_Live;
            for (int i = 0; i < live.Count; i++) if (type.IsInstanceOfType(live[i]) && IsFindable(live[i], includeInactive)) return live[i];
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T), false);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal string m_Tag = "Untagged";
        internal int m_Layer;
        internal SceneData m_Scene;

        public GameObject(string name) : this(name, typeof(Transform)) { }
        public GameObject(string name, params Type[] components) : this(name, HasRect(components) ? typeof(RectTransform) : typeof(Transform))
        {
            foreach (Type t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, Type transformType)
        {
            m_Name = name;
            m_Scene = CoreScenes.ActiveSceneData;
            var tr = (Transform)Activator.CreateInstance(transformType, true);
            tr.m_GameObject = this;
            m_Transform = tr;
            m_Components.Add(tr);
        }
        static bool HasRect(Type[] c) { foreach (Type t in c) if (typeof(RectTransform).IsAssignableFrom(t)) return true; return false; }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; (object)t != null; t = t.m_Parent) if (!t.m_GameObject.m_ActiveSelf) return false;
                return !m_Destroyed;
            }
        }
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws for a tag that is not defined
        /// in the project.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value; }
        public int layer { get => m_Layer; set => m_Layer = value; }
        /// <summary>
        /// The strings are compared directly, so a tag that is not defined just gives false, while
        /// Unity also reports an error for it.
        /// </summary>
        public bool CompareTag(string tag) => m_Tag == tag;
        public SceneManagement.Scene scene => new SceneManagement.Scene(m_Transform.root.m_GameObject.m_Scene);

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (was != now) { if (now) CoreWorld.Activate(this); else CoreWorld.Deactivate(this); }
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType.IsInstanceOfType(m_Transform)) return m_Transform;
                return ReplaceTransform(componentType);
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0 })
                    if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
            Component c = CoreWorld.CreateComponentRaw(this, componentType);
            if (c is MonoBehaviour mb && activeInHierarchy) CoreWorld.ActivateBehaviour(mb);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Transform ReplaceTransform(Type t)
        {
            Transform old = m_Transform;
            var n = (Transform)Activator.CreateInstance(t, true);
            n.m_GameObject = this;
            n.m_LocalPosition = old.m_LocalPosition; n.m_LocalRotation = old.m_LocalRotation; n.m_LocalScale = old.m_LocalScale;
            n.m_Parent = old.m_Parent;
            if ((object)old.m_Parent != null) { int i = old.m_Parent.m_Children.IndexOf(old); old.m_Parent.m_Children[i] = n; }
            n.m_Children.AddRange(old.m_Children);
            foreach (Transform ch in n.m_Children) ch.m_Parent = n;
            m_Components[0] = n;
            m_Transform = n;
            old.m_Destroyed = true;
            return n;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>()
        {
            foreach (Component c in m_Components) if (!c.m_Destroyed && c is T t) return t;
            return default(T);
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() { var r = new List<T>(); GetComponents(r); return r.ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); foreach (Component c in m_Components) if (!c.m_Destroyed && c is T t) results.Add(t); }

        internal void CollectInChildren<T>(List<T> r, bool includeInactive, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in m_Components) if (!c.m_Destroyed && c is T t) { r.Add(t); if (firstOnly) return; }
            foreach (Transform ch in m_Transform.m_Children.ToArray())
            {
                ch.m_GameObject.CollectInChildren(r, includeInactive, firstOnly);
                if (firstOnly && r.Count > 0) return;
            }
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) { var r = new List<T>(); CollectInChildren(r, includeInactive, true); return r.Count > 0 ? r[0] : default(T); }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var r = new List<T>(); CollectInChildren(r, includeInactive, false); return r.ToArray(); }

        internal void CollectInParent<T>(List<T> r, bool includeInactive, bool firstOnly)
        {
            for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
            {
                GameObject g = t.m_GameObject;
                if (!includeInactive && !g.activeInHierarchy) continue;
                foreach (Component c in g.m_Components) if (!c.m_Destroyed && c is T x) { r.Add(x); if (firstOnly) return; }
            }
        }
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) { var r = new List<T>(); CollectInParent(r, includeInactive, true); return r.Count > 0 ? r[0] : default(T); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) => CoreWorld.Send(this, methodName, value, true, options);
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.m_Transform;
        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => m_GameObject.TryGetComponent(out component);
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>(false);
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; CoreWorld.EnabledChanged(this); }
        }
        public bool isActiveAndEnabled => m_Enabled && !m_Destroyed && (object)m_GameObject != null && m_GameObject.activeInHierarchy;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            CoreWorld.Call(so, "Awake");
            CoreWorld.Call(so, "OnEnable");
            return so;
        }
    }
}
