// The host's part: what Unity's scene loader does for a scene file — create objects, add components, fill fields.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host;

static class W
{
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>Objects a panel shows or hides through a GameObject field: printed as `object:` while active.</summary>
    public static readonly HashSet<GameObject> Toggles = new HashSet<GameObject>();

    public static GameObject Node(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
        }
        if (!active) go.SetActive(false);
        return go;
    }

    public static GameObject Node(string name, GameObject parent, bool active = true) => Node(name, parent.transform, active);

    /// <summary>The object at a '/'-separated path under root, created (active) where missing.</summary>
    public static GameObject Path(GameObject root, string path)
    {
        var go = root;
        if (string.IsNullOrEmpty(path)) return go;
        foreach (var part in path.Split('/'))
        {
            Transform next = null;
            for (int i = 0; i < go.transform.childCount; i++)
                if (go.transform.GetChild(i).name == part) { next = go.transform.GetChild(i); break; }
            go = next != null ? next.gameObject : Node(part, go);
        }
        return go;
    }

    public static Component Add(GameObject go, Type t)
    {
        var c = go.GetComponent(t);
        if (c != null) return c;
        c = go.AddComponent(t);
        if (c is Behaviour b && IsTween(t)) b.enabled = false;   // scene tweens wait for Play*
        if (c is MonoBehaviour) Defaults(c);
        return c;
    }

    static bool IsTween(Type t) => typeof(DurationTween).IsAssignableFrom(t);

    /// <summary>Adds a behaviour with Unity's serialization defaults (empty lists, blank art).</summary>
    public static T Comp<T>(GameObject go) where T : Component => (T)Add(go, typeof(T));

    static FieldInfo Field(Type t, string name)
    {
        for (; t != null; t = t.BaseType)
        {
            var f = t.GetField(name, All | BindingFlags.DeclaredOnly);
            if (f != null) return f;
        }
        return null;
    }

    static PropertyInfo Prop(Type t, string name) => t.GetProperty(name, All);

    public static Type MemberType(object target, string name)
    {
        var f = Field(target.GetType(), name);
        if (f != null) return f.FieldType;
        var p = Prop(target.GetType(), name);
        if (p != null) return p.PropertyType;
        throw new MissingMemberException(target.GetType().Name, name);
    }

    /// <summary>Sets a field (public or [SerializeField] private) or property, as the inspector does.</summary>
    public static void Set(object target, string name, object value)
    {
        var f = Field(target.GetType(), name);
        if (f != null) { f.SetValue(target, value); return; }
        var p = Prop(target.GetType(), name);
        if (p != null && p.CanWrite) { p.SetValue(target, value); return; }
        throw new MissingMemberException(target.GetType().Name, name);
    }

    public static object Get(object target, string name)
    {
        var f = Field(target.GetType(), name);
        if (f != null) return f.GetValue(target);
        var p = Prop(target.GetType(), name);
        return p?.GetValue(target);
    }

    public static T Get<T>(object target, string name) => (T)Get(target, name);

    public static object Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, All | BindingFlags.Static).Invoke(target, args);

    /// <summary>
    /// Wires fields from a spec: tokens "path/Field" (the object at that path, named after the field),
    /// "path:Field" (a component on the object at path), ":Field" (on the behaviour's own object).
    /// GameObject and Transform fields take the object; component fields take (or add) the component.
    /// </summary>
    public static void Wire(Component c, string spec)
    {
        foreach (var token in spec.Split(new[] { ' ', '\n', '\r', '\t' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string path, field;
            int colon = token.IndexOf(':');
            if (colon >= 0) { path = token.Substring(0, colon); field = token.Substring(colon + 1); }
            else { path = token; field = token.Substring(token.LastIndexOf('/') + 1); }
            var go = Path(c.gameObject, path);
            var t = MemberType(c, field);
            object value;
            if (t == typeof(GameObject)) { value = go; Toggles.Add(go); }
            else if (t == typeof(Transform)) value = go.transform;
            else value = Add(go, t);
            Set(c, field, value);
        }
    }

    /// <summary>Wires every field of the spec and returns the behaviour.</summary>
    public static T Make<T>(GameObject go, string spec = "") where T : Component
    {
        var c = Comp<T>(go);
        Wire(c, spec);
        return c;
    }

    static bool Serialized(FieldInfo f) =>
        !f.IsStatic && !f.IsInitOnly && f.GetCustomAttribute<NonSerializedAttribute>() == null && !typeof(Delegate).IsAssignableFrom(f.FieldType)
        && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null);

    /// <summary>
    /// Unity's serialization defaults for a game behaviour: arrays and lists empty rather than null,
    /// strings empty, and blank placeholders for the art only a scene fills (materials, meshes, textures,
    /// sound clips, curves).
    /// </summary>
    public static void Defaults(Component c)
    {
        for (var t = c.GetType(); t != null && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
        {
            if (t.Assembly != typeof(GameManager).Assembly) continue;
            foreach (var f in t.GetFields(All | BindingFlags.DeclaredOnly))
            {
                if (!Serialized(f) || f.GetValue(c) != null) continue;
                var ft = f.FieldType;
                object v = null;
                if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                else if (ft == typeof(string)) v = "";
                else if (ft == typeof(AnimationCurve)) v = Art.Curve();
                else if (ft == typeof(Material) || ft == typeof(Mesh) || ft == typeof(Texture) || ft == typeof(Texture2D) || ft == typeof(AudioClip))
                    v = Art.Blank(ft, f.Name);
                if (v != null) f.SetValue(c, v);
            }
        }
    }

    public static List<T> List<T>(params T[] items) => new List<T>(items);
}
