// Stand-in for the Unity engine (headless, deterministic): Object with Unity null semantics, Destroy, Instantiate (hierarchy copy), Find/DontDestroyOnLoad.
#pragma warning disable SYSLIB0050 // NotSerialized/Serializable flags are what Unity serialization follows
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        int m_id = ++s_nextId;
        string m_name = "";
        internal bool m_destroyed;

        public virtual string name { get => m_name; set => m_name = value ?? ""; }
        public int GetInstanceID() => m_id;

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.m_destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b)
        {
            bool aa = Alive(a), ba = Alive(b);
            if (!aa || !ba) return aa == ba;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => m_id;
        public override string ToString() => Alive(this) ? $"{name} ({GetType().FullName})" : "null";

        // ---- destruction ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // The root of the target's hierarchy is marked here, unlike Unity, which accepts only
            // root objects or components on them and warns when given a child.
            if (go != null) go.transform.root.gameObject.m_dontDestroyOnLoad = true;
        }

        // ---- finding ----
        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.m_components)
                    if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object => FindObjectOfType(typeof(T)) as T;

        // ---- instantiation ----
        public static Object Instantiate(Object original) => Clone(original, null, false, false, default, default);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, false, default, default);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent, instantiateInWorldSpace, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, true, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, true, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        static Object Clone(Object original, Transform parent, bool worldSpace, bool usePose, Vector3 pos, Quaternion rot)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            var created = new List<Component>();
            GameObject root = CopyHierarchy(srcGo, null, map, pairs, created);
            foreach (var (src, dst) in pairs) CopyFields(src, dst, map);

            Transform st = srcGo.transform, rt = root.transform;
            root.name = srcGo.name + "(Clone)";
            if (parent == null)
            {
                rt.m_localPosition = usePose ? pos : st.position;
                rt.m_localRotation = usePose ? rot : st.rotation;
            }
            else if (usePose) { rt.SetParentRaw(parent); rt.position = pos; rt.rotation = rot; }
            else if (worldSpace) { Vector3 p = st.position; Quaternion r = st.rotation; rt.SetParentRaw(parent); rt.position = p; rt.rotation = r; }
            else rt.SetParentRaw(parent);

            foreach (var c in created) Engine.ComponentCreated(c);
            return map[original] as Object;
        }

        static GameObject CopyHierarchy(GameObject src, Transform parent, Dictionary<object, object> map,
                                        List<(Component, Component)> pairs, List<Component> created)
        {
            var dst = new GameObject(false, src.name);
            dst.m_tag = src.m_tag;
            dst.layer = src.layer;
            dst.m_activeSelf = src.m_activeSelf;
            Transform st = src.transform, dt = dst.transform;
            dt.m_localPosition = st.m_localPosition;
            dt.m_localRotation = st.m_localRotation;
            dt.m_localScale = st.m_localScale;
            if (parent != null) dt.SetParentRaw(parent);
            map[src] = dst;
            map[st] = dt;
            foreach (var c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component nc = dst.CreateComponent(c.GetType());
                map[c] = nc;
                pairs.Add((c, nc));
                created.Add(nc);
            }
            foreach (var child in st.m_children.ToArray())
                CopyHierarchy(child.gameObject, dt, map, pairs, created);
            return dst;
        }

        /// <summary>Copies every instance field declared below the engine base classes (remapping references into the copy).</summary>
        internal static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst).m_enabled = sb.m_enabled;
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                CopyDeclaredFields(t, src, dst, map, 0);
        }

        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        static void CopyDeclaredFields(Type t, object src, object dst, Dictionary<object, object> map, int depth)
        {
            if (!s_fields.TryGetValue(t, out var fields))
                s_fields[t] = fields = Array.FindAll(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                    f => (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly);
            foreach (var f in fields)
            {
                object v = f.GetValue(src);
                if (!TryCopyValue(v, map, depth, out object nv)) continue;
                f.SetValue(dst, nv);
            }
        }

        /// <summary>False when the value is not something Unity serializes (delegates, dictionaries...): the copy keeps its own.</summary>
        internal static bool TryCopyValue(object v, Dictionary<object, object> map, int depth, out object result)
        {
            result = v;
            if (v == null || v is string) return true;
            if (v is Object uo) { if (map.TryGetValue(uo, out var m)) result = m; return true; }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t.IsValueType) return true;
            if (v is Delegate) return false;
            if (depth > 8) return false;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    if (TryCopyValue(a.GetValue(i), map, depth + 1, out var e)) na.SetValue(e, i);
                result = na;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v)
                    nl.Add(TryCopyValue(item, map, depth + 1, out var e) ? e : null);
                result = nl;
                return true;
            }
            if (v is IEnumerable) return false;
            if ((t.Attributes & TypeAttributes.Serializable) != 0 && t.IsClass && t.Assembly != typeof(object).Assembly)
            {
                object n = RuntimeHelpers.GetUninitializedObject(t);
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    CopyDeclaredFields(bt, v, n, map, depth + 1);
                result = n;
                return true;
            }
            return true; // other references stay
        }

        /// <summary>Instantiate of a non-GameObject asset (Material, ScriptableObject...): a field-by-field copy.</summary>
        internal virtual Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy.m_id = ++s_nextId;
            copy.m_destroyed = false;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            for (Type t = GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && TryCopyValue(f.GetValue(this), map, 0, out var nv)) f.SetValue(copy, nv);
            return copy;
        }
    }
}
