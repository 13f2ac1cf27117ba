using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Missing art: fills the null object references of a component with blank placeholders, as a
/// scene file would hold the real ones. Components (Text, Image, ParticleSystem, AudioSource ...)
/// go on a new child named after the field; assets (Material, Sprite, AudioClip, Texture, Mesh)
/// are new blank instances. Serializable plain classes are never null, as Unity's serializer
/// makes them; their references are filled too. Arrays are filled where they have slots.
/// </summary>
public static class Placeholders
{
    /// <summary>Links the game makes at run time (spawned model, owner, path target, follow target): left empty.</summary>
    static readonly HashSet<string> RuntimeLinks = new HashSet<string> { "_creepObject", "_creepAnim", "_parentObject", "_target", "_setFollowObject" };

    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>Fills a component (placeholders on new children) or an asset (blank assets only).</summary>
    public static void Fill(UnityEngine.Object o) => FillObject(o, o is Component c ? c.gameObject : null, 0);

    /// <summary>Fills every game behaviour in the hierarchy (not the engine's own parts).</summary>
    public static void FillAll(GameObject go)
    {
        foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true))
            if (b.GetType().Assembly != typeof(GameObject).Assembly) Fill(b);
    }

    static IEnumerable<FieldInfo> Serialized(Type t)
    {
        for (; t != null && t != typeof(object) && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType) // the game's own fields
            foreach (FieldInfo f in t.GetFields(All | BindingFlags.DeclaredOnly))
                if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    yield return f;
    }

    static void FillObject(object o, GameObject host, int depth)
    {
        if (depth > 3) return;
        foreach (FieldInfo f in Serialized(o.GetType()))
        {
            Type t = f.FieldType;
            object v = f.GetValue(o);
            if (typeof(UnityEngine.Object).IsAssignableFrom(t))
            {
                if ((v as UnityEngine.Object) == null && !RuntimeLinks.Contains(f.Name) && (depth == 0 || (t != typeof(GameObject) && t != typeof(Transform))))
                { object p = Make(t, host, f.Name); if (p != null) f.SetValue(o, p); }
            }
            else if (t.IsArray && v == null) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0)); // never null once serialized
            else if (t.IsArray)
            {
                Array a = (Array)v;
                Type e = t.GetElementType();
                for (int i = 0; i < a.Length; i++)
                {
                    if (typeof(UnityEngine.Object).IsAssignableFrom(e))
                    { if ((a.GetValue(i) as UnityEngine.Object) == null) a.SetValue(Make(e, host, f.Name + i), i); }
                    else if (IsPlain(e)) { if (a.GetValue(i) == null) a.SetValue(Activator.CreateInstance(e), i); FillObject(a.GetValue(i), host, depth + 1); }
                }
            }
            else if (IsPlain(t))
            {
                if (v == null) { v = Activator.CreateInstance(t); f.SetValue(o, v); }
                FillObject(v, host, depth + 1);
            }
        }
    }

    static bool IsPlain(Type t) =>
        t.IsClass && t != typeof(string) && !typeof(UnityEngine.Object).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t)
        && t.GetConstructor(Type.EmptyTypes) != null
        && ((t.Namespace == null && t.IsDefined(typeof(SerializableAttribute), false)) || t.Namespace == "UnityEngine.Events");

    /// <summary>A blank object of type t: a child with the component, or a new asset.</summary>
    public static object Make(Type t, GameObject host, string name)
    {
        bool component = typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject);
        if (component && !host) return null;
        if (t == typeof(GameObject)) return Child(host, name).gameObject;
        if (t == typeof(Transform)) return Child(host, name);
        if (component)
        {
            // Only the engine's own art parts are made; the game's behaviours, network identities,
            // physics bodies and cameras are wired by the builder.
            string ns = t.Namespace ?? "";
            if (t.IsAbstract || t.Assembly != typeof(GameObject).Assembly || ns.StartsWith("Mirror")
                || typeof(Collider).IsAssignableFrom(t) || t == typeof(Rigidbody) || t == typeof(Camera)) return null;
            GameObject go = Child(host, name).gameObject;
            Component c = go.GetComponent(t) ?? go.AddComponent(t);
            if (c is ParticleSystem) { go.AddComponent<ParticleSystemRenderer>(); go.AddComponent<AudioSource>(); } // an effect draws and sounds
            if (c is Slider s) s.handleRect = (RectTransform)Ui("handle", go.transform, typeof(Image)).transform;
            return c;
        }
        if (t.IsAbstract || t == typeof(UnityEngine.Object)) return t == typeof(Texture) ? new Texture2D(1, 1) { name = name } : null;
        if (typeof(ScriptableObject).IsAssignableFrom(t)) return null;
        ConstructorInfo ctor = t.GetConstructor(All, null, Type.EmptyTypes, null);
        if (ctor == null) return null;
        UnityEngine.Object asset = (UnityEngine.Object)ctor.Invoke(null);
        asset.name = name;
        return asset;
    }

    static Transform Child(GameObject host, string name)
    {
        bool ui = host.transform is RectTransform;
        GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.transform.SetParent(host.transform, false);
        return go.transform;
    }

    /// <summary>A UI object (RectTransform) with the given components.</summary>
    public static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent) go.transform.SetParent(parent, false);
        foreach (Type c in components) go.AddComponent(c);
        return go;
    }
}
