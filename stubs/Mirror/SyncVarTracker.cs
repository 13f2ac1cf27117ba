// Stand-in for the SyncVar setters Mirror's weaver generates: at each frame's end, spawned behaviours' [SyncVar] fields are compared with their last values and the hook is called with (old, new).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Mirror
{
    internal static class SyncVarTracker
    {
        sealed class SyncField
        {
            public FieldInfo field;
            public MethodInfo hook;
        }

        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, SyncField[]> cache = new Dictionary<Type, SyncField[]>();

        static SyncField[] FieldsOf(Type type)
        {
            if (cache.TryGetValue(type, out SyncField[] fields)) return fields;
            var list = new List<SyncField>();
            for (Type t = type; t != null && t != typeof(NetworkBehaviour); t = t.BaseType)
            {
                int at = 0; // base class fields first
                foreach (FieldInfo f in t.GetFields(Members))
                {
                    SyncVarAttribute attr = f.GetCustomAttribute<SyncVarAttribute>();
                    if (attr == null) continue;
                    MethodInfo hook = null;
                    if (!string.IsNullOrEmpty(attr.hook))
                    {
                        // Mirror's weaver rejects a missing hook at build time, but here the first
                        // scan of the type throws.
                        hook = FindHook(type, attr.hook, f.FieldType)
                            ?? throw new MissingMethodException($"{type.Name}: SyncVar hook {attr.hook}({f.FieldType.Name}, {f.FieldType.Name}) not found for {f.Name}.");
                    }
                    list.Insert(at++, new SyncField { field = f, hook = hook });
                }
            }
            return cache[type] = list.ToArray();
        }

        static MethodInfo FindHook(Type type, string name, Type valueType)
        {
            for (Type t = type; t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Members))
                {
                    ParameterInfo[] p = m.GetParameters();
                    if (m.Name == name && p.Length == 2 && p[0].ParameterType == valueType && p[1].ParameterType == valueType) return m;
                }
            return null;
        }

        internal static void Snapshot(NetworkIdentity id)
        {
            foreach (NetworkBehaviour b in id.NetworkBehaviours)
            {
                SyncField[] fields = FieldsOf(b.GetType());
                b.__syncVarSnapshot = fields.Select(f => f.field.GetValue(b)).ToArray();
            }
        }

        static bool Same(object a, object b)
        {
            if (a is UnityEngine.Object || b is UnityEngine.Object) return ReferenceEquals(a, b);
            return Equals(a, b);
        }

        /// <summary>Subscribed to EngineHost.EndOfFrame while the server is active.</summary>
        internal static void Check()
        {
            foreach (KeyValuePair<uint, NetworkIdentity> pair in NetworkServer.spawned.ToList())
            {
                NetworkIdentity id = pair.Value;
                if (id == null) { NetworkServer.spawned.Remove(pair.Key); continue; } // destroyed without unspawn
                if (id.netId != pair.Key) continue;
                foreach (NetworkBehaviour b in id.NetworkBehaviours)
                {
                    if (b == null || b.__syncVarSnapshot == null) continue;
                    SyncField[] fields = FieldsOf(b.GetType());
                    for (int i = 0; i < fields.Length; i++)
                    {
                        object old = b.__syncVarSnapshot[i];
                        object now = fields[i].field.GetValue(b);
                        if (Same(old, now)) continue;
                        b.__syncVarSnapshot[i] = now;
                        // Mirror's generated setter calls the hook on the host inside the
                        // assignment. Here the hook runs at the frame's end with the first and
                        // last values, so a field that is changed and changed back within one
                        // frame calls no hook.
                        fields[i].hook?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, new[] { old, now }, null);
                    }
                }
            }
        }
    }
}
