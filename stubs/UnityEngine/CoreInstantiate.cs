// Stand-in for the Unity engine (UnityEngine): Object.Instantiate, copying a hierarchy the way Unity's serialization does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public partial class Object
    {
        public static Object Instantiate(Object original) => CoreClone.Clone(original, null, false, false, null);
        public static Object Instantiate(Object original, Transform parent) => CoreClone.Clone(original, parent, true, false, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => CoreClone.Clone(original, null, false, false, new KeyValuePair<Vector3, Quaternion>(position, rotation));
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
    }

    internal static class CoreClone
    {
        static readonly Assembly s_Stubs = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool hasParent, bool worldSpace, KeyValuePair<Vector3, Quaternion>? pose)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if ((object)srcGo == null) return CloneAsset(original);

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(srcGo, map, pairs);
            foreach (var kv in pairs) CopyFields(kv.Key, kv.Value, map);
            root.m_Name = srcGo.m_Name + "(Clone)";

            Transform src = srcGo.m_Transform, dst = root.m_Transform;
            if (hasParent && (object)parent != null)
            {
                dst.m_Parent = parent; parent.m_Children.Add(dst);
                if (pose.HasValue) { dst.position = pose.Value.Key; dst.rotation = pose.Value.Value; }
                else if (worldSpace) { dst.position = src.position; dst.rotation = src.rotation; }
            }
            else
            {
                root.m_Scene = CoreScenes.ActiveSceneData;
                dst.m_LocalPosition = pose.HasValue ? pose.Value.Key : src.position;
                dst.m_LocalRotation = pose.HasValue ? pose.Value.Value : src.rotation;
            }
            if (root.activeInHierarchy) CoreWorld.Activate(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.m_Name, src.m_Transform.GetType());
            go.m_Tag = src.m_Tag; go.m_Layer = src.m_Layer; go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            Transform st = src.m_Transform, dt = go.m_Transform;
            map[st] = dt;
            dt.m_LocalPosition = st.m_LocalPosition; dt.m_LocalRotation = st.m_LocalRotation; dt.m_LocalScale = st.m_LocalScale;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component n = CoreWorld.CreateComponentRaw(go, c.GetType());
                if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform ch in src.m_Transform.m_Children)
            {
                if (ch.m_Destroyed) continue;
                GameObject cg = CloneTree(ch.m_GameObject, map, pairs);
                cg.m_Transform.m_Parent = dt; dt.m_Children.Add(cg.m_Transform);
            }
            return go;
        }

        static Object CloneAsset(Object original)
        {
            Type t = original.GetType();
            Object copy;
            if (t.Assembly != s_Stubs)
            {
                copy = (Object)Activator.CreateInstance(t, true);
                CopyFields(original, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance));
            }
            else
            {
                copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.m_InstanceID = ++Object.s_NextId;
                copy.m_Destroyed = false; copy.m_DestroyPending = false;
                CoreWorld.s_Live.Add(copy);
                for (Type x = t; x != null && x != typeof(Object); x = x.BaseType)
                    foreach (FieldInfo f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(copy);
                        if (v is Array a) f.SetValue(copy, a.Clone());
                        else if (v != null && !(v is string) && v.GetType().IsGenericType && v is ICollection && v.GetType().Namespace == "System.Collections.Generic")
                            f.SetValue(copy, Activator.CreateInstance(v.GetType(), v));
                    }
            }
            copy.m_Name = original.m_Name + "(Clone)";
            if (copy is ScriptableObject) { CoreWorld.Call(copy, "Awake"); CoreWorld.Call(copy, "OnEnable"); }
            return copy;
        }

        static bool IsCoreBase(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(object) || t == typeof(ValueType);

        static readonly Dictionary<FieldInfo, bool> s_FieldOk = new Dictionary<FieldInfo, bool>();
        static bool ShouldCopy(FieldInfo f)
        {
            if (s_FieldOk.TryGetValue(f, out bool ok)) return ok;
            ok = !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false);
            if (ok)
            {
                // Fields declared in these stub types are copied even when private, delegates
                // included, with targets inside the copied tree remapped. Unity's serializer
                // copies no delegates.
                bool lenient = f.DeclaringType.Assembly == s_Stubs;
                ok = lenient ? IsCopyable(f.FieldType, true) : (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsCopyable(f.FieldType, false);
            }
            return s_FieldOk[f] = ok;
        }

        static readonly Dictionary<Type, bool>[] s_TypeOk = { new Dictionary<Type, bool>(), new Dictionary<Type, bool>() };
        internal static bool IsCopyable(Type t, bool lenient)
        {
            var cache = s_TypeOk[lenient ? 1 : 0];
            if (cache.TryGetValue(t, out bool ok)) return ok;
            cache[t] = false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) ok = true;
            else if (typeof(Object).IsAssignableFrom(t)) ok = true;
            else if (t.IsArray) ok = t.GetArrayRank() == 1 && !IsCollection(t.GetElementType()) && IsCopyable(t.GetElementType(), lenient);
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) { Type e = t.GetGenericArguments()[0]; ok = !IsCollection(e) && IsCopyable(e, lenient); }
            else if (typeof(Delegate).IsAssignableFrom(t)) ok = lenient;
            else if (t.IsValueType) ok = t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false) || lenient;
            else if (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"))) ok = true;
            return cache[t] = ok;
        }
        static bool IsCollection(Type t) => t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = src.GetType(); t != null && !IsCoreBase(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!ShouldCopy(f)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
                }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the copy, while Unity's serializer gives a null field of
            // a serializable class a new default instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object n) ? n : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is Delegate d) return RemapDelegate(d, map);
            if (v is Array a)
            {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (IList)v; var r = (IList)Activator.CreateInstance(t, src.Count);
                foreach (object e in src) r.Add(CopyValue(e, map, depth));
                return r;
            }
            // Past ten nested levels a class value becomes null and a struct keeps its references
            // unmapped, without the warning Unity gives at its depth limit.
            if (depth > 10) return t.IsValueType ? v : null;
            if (t.IsValueType) { if (HasRefs(t)) CopyFields(v, v, map, depth + 1); return v; }
            // The copy takes the value's runtime type. Unity's serializer rebuilds a field by its
            // declared type, so a derived instance comes back as the base type there.
            object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        static readonly Dictionary<Type, bool> s_HasRefs = new Dictionary<Type, bool>();
        static bool HasRefs(Type t)
        {
            if (s_HasRefs.TryGetValue(t, out bool r)) return r;
            s_HasRefs[t] = false;
            r = false;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type ft = f.FieldType;
                if (ft.IsPrimitive || ft.IsEnum) continue;
                if (!ft.IsValueType || HasRefs(ft)) { r = true; break; }
            }
            return s_HasRefs[t] = r;
        }

        static Delegate RemapDelegate(Delegate d, Dictionary<Object, Object> map)
        {
            Delegate res = null;
            foreach (Delegate p in d.GetInvocationList())
            {
                Delegate q = p;
                if (p.Target is Object o && map.TryGetValue(o, out Object n)) q = Delegate.CreateDelegate(p.GetType(), n, p.Method);
                res = Delegate.Combine(res, q);
            }
            return res;
        }
    }
}
