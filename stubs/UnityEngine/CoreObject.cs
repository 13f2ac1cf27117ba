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
        public HideFlags hideFlags { get; set; }

        public Object() { m_InstanceID = ++s_NextId; CoreWorld.s_Live.Add(this); }

        public string name
        {
            get => this is Component c && (object)c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name;
            set { if (this is Component c && (object)c.m_GameObject != null) c.m_GameObject.m_Name = value; else m_Name = value; }
        }
        public int GetInstanceID() => m_InstanceID;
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
        public static void DestroyImmediate(Object obj) => CoreWorld.DestroyNow(obj);
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => CoreWorld.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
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
        public static Object[] FindObjectsOfType(Type type) => FindObjectsOfType(type, false);
        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            var r = new List<Object>();
            var live = CoreWorld.s_Live;
            for (int i = 0; i < live.Count; i++) if (type.IsInstanceOfType(live[i]) && IsFindable(live[i], includeInactive)) r.Add(live[i]);
            return r.ToArray();
        }
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var r = new List<T>();
            var live = CoreWorld.s_Live;
            for (int i = 0; i < live.Count; i++) if (live[i] is T t && IsFindable(t, includeInactive)) r.Add(t);
            return r.ToArray();
        }
        public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);
        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            var live = CoreWorld.s_Live;
            for (int i = 0; i < live.Count; i++) if (type.IsInstanceOfType(live[i]) && IsFindable(live[i], includeInactive)) return live[i];
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T), false);
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);
        public static T FindFirstObjectByType<T>() where T : Object => FindObjectOfType<T>();
        public static T FindAnyObjectByType<T>() where T : Object => FindObjectOfType<T>();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal string m_Tag = "Untagged";
        internal int m_Layer;
        internal SceneData m_Scene;

        public GameObject() : this("New Game Object") { }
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
        public bool isStatic { get; set; }
        public string tag { get => m_Tag; set => m_Tag = value; }
        public int layer { get => m_Layer; set => m_Layer = value; }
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
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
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
        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components) if (!c.m_Destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public bool TryGetComponent(Type type, out Component component) { component = GetComponent(type); return (object)component != null; }
        public Component[] GetComponents(Type type) { var r = new List<Component>(); foreach (Component c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) r.Add(c); return r.ToArray(); }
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
        public Component GetComponentInChildren(Type type, bool includeInactive = false) { var r = new List<Component>(); CollectInChildren(r, includeInactive, false); return r.Find(c => type.IsInstanceOfType(c)); }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var r = new List<T>(); CollectInChildren(r, includeInactive, false); return r.ToArray(); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); CollectInChildren(results, includeInactive, false); }
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { var r = new List<Component>(); CollectInChildren(r, includeInactive, false); return r.FindAll(c => type.IsInstanceOfType(c)).ToArray(); }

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
        public Component GetComponentInParent(Type type, bool includeInactive = false) { var r = new List<Component>(); CollectInParent(r, includeInactive, false); return r.Find(c => type.IsInstanceOfType(c)); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { var r = new List<T>(); CollectInParent(r, includeInactive, false); return r.ToArray(); }

        public void SendMessage(string methodName) => CoreWorld.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => CoreWorld.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => CoreWorld.Send(this, methodName, null, false, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => CoreWorld.Send(this, methodName, value, true, options);
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver, false);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver, true);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options, false);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => BroadcastMessage(methodName, parameter, options, true);
        void BroadcastMessage(string methodName, object parameter, SendMessageOptions options, bool hasArg)
        {
            bool any = false;
            foreach (GameObject g in CoreWorld.Hierarchy(this)) any |= CoreWorld.Send(g, methodName, parameter, hasArg, SendMessageOptions.DontRequireReceiver);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            for (Transform t = m_Transform; (object)t != null; t = t.m_Parent) any |= CoreWorld.Send(t.m_GameObject, methodName, value, value != null, SendMessageOptions.DontRequireReceiver);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject g in Internal_All<GameObject>())
            {
                if (!g.activeInHierarchy) continue;
                if (name.Contains("/"))
                {
                    string n = name.TrimStart('/');
                    string path = g.m_Name; for (Transform t = g.m_Transform.m_Parent; (object)t != null; t = t.m_Parent) path = t.m_GameObject.m_Name + "/" + path;
                    if (path == n || (!name.StartsWith("/") && path.EndsWith("/" + n))) return g;
                }
                else if (g.m_Name == name) return g;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) { foreach (GameObject g in Internal_All<GameObject>()) if (g.activeInHierarchy && g.m_Tag == tag) return g; return null; }
        public static GameObject[] FindGameObjectsWithTag(string tag) { var r = new List<GameObject>(); foreach (GameObject g in Internal_All<GameObject>()) if (g.activeInHierarchy && g.m_Tag == tag) r.Add(g); return r.ToArray(); }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.m_Transform;
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(string type) => m_GameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => m_GameObject.TryGetComponent(out component);
        public bool TryGetComponent(Type type, out Component component) => m_GameObject.TryGetComponent(type, out component);
        public Component[] GetComponents(Type type) => m_GameObject.GetComponents(type);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => m_GameObject.GetComponents(results);
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => m_GameObject.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => m_GameObject.GetComponentsInChildren(includeInactive, results);
        public void GetComponentsInChildren<T>(List<T> results) => m_GameObject.GetComponentsInChildren(false, results);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => m_GameObject.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => m_GameObject.GetComponentInParent<T>(includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive = false) => m_GameObject.GetComponentInParent(type, includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentsInParent<T>(includeInactive);
        public void SendMessage(string methodName) => m_GameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => m_GameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => m_GameObject.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => m_GameObject.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName) => m_GameObject.BroadcastMessage(methodName);
        public void BroadcastMessage(string methodName, object parameter) => m_GameObject.BroadcastMessage(methodName, parameter);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => m_GameObject.BroadcastMessage(methodName, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => m_GameObject.BroadcastMessage(methodName, parameter, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_GameObject.SendMessageUpwards(methodName, value, options);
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
        public static ScriptableObject CreateInstance(string className)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies()) { Type t = asm.GetType(className); if (t != null) return CreateInstance(t); }
            return null;
        }
        public void SetDirty() { }
    }
}
