// Stand-in for the Unity engine (headless, deterministic): Resources.Load and the JSON resource loader, ScriptableObject, TextAsset.
//
// Resource files: Resources.Load(path) reads Assets/Resources/<path>.<any ext> (first match in ordinal order;
// a case-insensitive match is tried when there is no exact one). UnityEditor.AssetDatabase.LoadAssetAtPath reads
// the file at a path relative to the project folder ("Assets/...") the same way. Loaded objects are cached per path.
// A file is JSON with a "kind":
//   {"kind":"prefab","root":NODE}                        -> a template GameObject (not in the scene, no lifecycle;
//                                                           Instantiate copies it into the scene)
//   {"kind":"asset","type":"StackTower","fields":{...}}  -> a ScriptableObject of that type with fields set
//   {"kind":"texture","width":W,"height":H}              -> a blank Texture2D
//   anything else, or not JSON                           -> a TextAsset whose .text is the file's content
// NODE: {"name":"N","tag":"Border","layer":0,"active":true,"pos":[x,y,z],"rot":[ex,ey,ez],"scale":[x,y,z],
//        "components":[{"type":"TypeName","fields":{...}}],"children":[NODE,...]}
//   All keys but name are optional; pos/rot/scale are local, rot in Euler degrees. Component types are found by
//   simple name in the loaded assemblies (global namespace first, then UnityEngine). "Transform" entries are ignored.
// Field values (any instance field of that name, inherited too, else a settable property):
//   number -> int/long/float/double (or an enum's value); bool; string -> string, or an enum member name;
//   [numbers] -> Vector2/Vector3/Vector4/Quaternion (Euler degrees [x,y,z], or [x,y,z,w])/Color/Rect/Keyframe;
//   [values] -> T[] or List<T>, elements converted the same way; null -> null;
//   {"ref":"Child/Path"} -> the GameObject / Transform / component of the field's type at that path under the
//                           prefab root ("" = the root itself);
//   {"res":"Prefabs/..."} -> Resources.Load of that path, as the field's type;
//   {"new":"Material","name":"x"} -> a fresh blank Material / Mesh / AudioClip ("length" seconds) / Texture2D
//                                    ("width"/"height") / RenderTexture;
//   any other object -> a new instance of the field's class or struct with its fields set the same way.
// As Unity's deserialization does, serialized fields (public or [SerializeField]) of the game's types left null
// become empty arrays/lists, "" or new [Serializable] class instances.
#pragma warning disable SYSLIB0050 // NotSerialized/Serializable flags are what Unity serialization follows
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => ResourceLoader.LoadResource(path);
        public static Object Load(string path, Type systemTypeInstance) => As(Load(path), systemTypeInstance);
        public static T Load<T>(string path) where T : Object => As(Load(path), typeof(T)) as T;

        internal static Object As(Object o, Type type)
        {
            if (o == null || type.IsInstanceOfType(o)) return o;
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }
    }

    public class TextAsset : Object
    {
        readonly string m_text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_text = text ?? ""; }
        public string text => m_text;
        public override string ToString() => m_text;
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.CallMessage("Awake");
            so.CallMessage("OnEnable");
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        internal void CallMessage(string name)
        {
            for (Type t = GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
            {
                var m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) continue;
                try { m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null); }
                catch (Exception e) { Debug.LogException(e); }
                return;
            }
        }
    }

    /// <summary>Reads resource files (format at the top of this file).</summary>
    internal static class ResourceLoader
    {
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        internal static Object LoadResource(string path)
        {
            string key = "res:" + path;
            if (s_cache.TryGetValue(key, out var cached) && (cached == null || !cached.m_destroyed)) return cached;
            string file = FindFile(Path.Combine(EngineHost.DataPath, "Resources"), path);
            var obj = file == null ? null : Parse(file);
            s_cache[key] = obj;
            return obj;
        }

        internal static Object LoadFile(string absolutePath)
        {
            string full = Path.GetFullPath(absolutePath);
            if (s_cache.TryGetValue(full, out var cached) && (cached == null || !cached.m_destroyed)) return cached;
            var obj = File.Exists(full) ? Parse(full) : null;
            s_cache[full] = obj;
            return obj;
        }

        static string FindFile(string root, string path)
        {
            string[] parts = path.Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            string dir = root;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                if (!Directory.Exists(dir)) return null;
                string exact = Path.Combine(dir, parts[i]);
                if (Directory.Exists(exact)) { dir = exact; continue; }
                dir = Directory.GetDirectories(dir).OrderBy(d => d, StringComparer.Ordinal)
                    .FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
                if (dir == null) return null;
            }
            if (!Directory.Exists(dir)) return null;
            string name = parts[parts.Length - 1];
            var files = Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).ToList();
            return files.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name)
                ?? files.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
        }

        static Object Parse(string file)
        {
            string text = File.ReadAllText(file);
            string baseName = Path.GetFileNameWithoutExtension(file);
            JsonDocument doc = null;
            try { doc = JsonDocument.Parse(text, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }); }
            catch (JsonException) { }
            using (doc)
            {
                JsonElement root = doc?.RootElement ?? default;
                string kind = doc != null && root.ValueKind == JsonValueKind.Object && root.TryGetProperty("kind", out var k) && k.ValueKind == JsonValueKind.String ? k.GetString() : null;
                try
                {
                    switch (kind)
                    {
                        case "prefab": return BuildPrefab(root.GetProperty("root"), baseName);
                        case "asset": return BuildAsset(root, baseName);
                        case "texture":
                            return new Texture2D(Int(root, "width", 1), Int(root, "height", 1)) { name = baseName };
                        default: return new TextAsset(text) { name = baseName };
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError($"Resource {file}: {e.Message}");
                    return null;
                }
            }
        }

        static int Int(JsonElement e, string key, int def) => e.TryGetProperty(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : def;

        // ---- assets ----
        static Object BuildAsset(JsonElement root, string baseName)
        {
            string typeName = root.GetProperty("type").GetString();
            Type type = FindType(typeName) ?? throw new Exception($"unknown asset type {typeName}");
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = baseName;
            if (root.TryGetProperty("fields", out var fields)) SetFields(so, fields, null);
            SerializationDefaults(so, 0);
            so.CallMessage("Awake");
            so.CallMessage("OnEnable");
            return so;
        }

        // ---- prefabs ----
        static GameObject BuildPrefab(JsonElement node, string baseName)
        {
            Engine.s_templateDepth++;
            try
            {
                var pending = new List<(Component c, JsonElement fields)>();
                GameObject root = BuildNode(node, null, pending);
                if (root.name == "") root.name = baseName;
                foreach (var (c, fields) in pending) SetFields(c, fields, root.transform);
                foreach (var c in root.GetComponentsInChildren<Component>(true)) SerializationDefaults(c, 0);
                return root;
            }
            finally { Engine.s_templateDepth--; }
        }

        static GameObject BuildNode(JsonElement node, Transform parent, List<(Component, JsonElement)> pending)
        {
            var go = new GameObject(node.TryGetProperty("name", out var n) ? n.GetString() : "");
            if (node.TryGetProperty("tag", out var tag)) go.tag = tag.GetString();
            if (node.TryGetProperty("layer", out var layer)) go.layer = layer.GetInt32();
            if (node.TryGetProperty("active", out var active)) go.m_activeSelf = active.GetBoolean();
            Transform t = go.transform;
            if (parent != null) t.SetParentRaw(parent);
            if (node.TryGetProperty("pos", out var pos)) t.m_localPosition = (Vector3)Convert(pos, typeof(Vector3), null);
            if (node.TryGetProperty("rot", out var rot)) t.m_localRotation = (Quaternion)Convert(rot, typeof(Quaternion), null);
            if (node.TryGetProperty("scale", out var scale)) t.m_localScale = (Vector3)Convert(scale, typeof(Vector3), null);
            if (node.TryGetProperty("components", out var comps))
                foreach (var ce in comps.EnumerateArray())
                {
                    string typeName = ce.GetProperty("type").GetString();
                    Type type = FindType(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError($"Prefab component type not found: {typeName}"); continue; }
                    Component c = type == typeof(Transform) ? t : go.AddComponent(type);
                    if (ce.TryGetProperty("fields", out var fields)) pending.Add((c, fields));
                }
            if (node.TryGetProperty("children", out var children))
                foreach (var ch in children.EnumerateArray()) BuildNode(ch, t, pending);
            return go;
        }

        static void SerializationDefaults(object target, int depth)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    Type ft = f.FieldType;
                    object v = f.GetValue(target);
                    // Nested instances are made only down to depth 7, a shallower cut than Unity's
                    // serialization depth limit of 10.
                    if (v == null)
                    {
                        if (ft == typeof(string)) v = "";
                        else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                        else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                        else if (depth < 7 && ft.IsClass && !ft.IsAbstract && ft.IsSerializable && ft.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(ft)
                                 && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                        {
                            v = Activator.CreateInstance(ft);
                            SerializationDefaults(v, depth + 1);
                        }
                        if (v != null) f.SetValue(target, v);
                    }
                }
        }

        // ---- types ----
        static Dictionary<string, Type> s_global, s_engine;
        static int s_assemblyCount;

        static Type FindType(string name)
        {
            var asms = AppDomain.CurrentDomain.GetAssemblies();
            if (s_global == null || asms.Length != s_assemblyCount && !s_global.ContainsKey(name) && !s_engine.ContainsKey(name))
            {
                s_assemblyCount = asms.Length;
                s_global = new Dictionary<string, Type>();
                s_engine = new Dictionary<string, Type>();
                foreach (var a in asms)
                {
                    Type[] types;
                    try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                    foreach (var t in types)
                    {
                        if (t.IsNested) continue;
                        if (t.Namespace == null) s_global.TryAdd(t.Name, t);
                        else if (t.Namespace == "UnityEngine") s_engine.TryAdd(t.Name, t);
                    }
                }
            }
            return s_global.TryGetValue(name, out var g) ? g : s_engine.TryGetValue(name, out var u) ? u : null;
        }

        // ---- fields ----
        static void SetFields(object target, JsonElement fields, Transform root)
        {
            foreach (var p in fields.EnumerateObject())
            {
                var (type, set) = FindMember(target.GetType(), p.Name);
                if (type == null) { Debug.LogError($"{target.GetType().Name} has no field '{p.Name}'"); continue; }
                try { set(target, Convert(p.Value, type, root)); }
                catch (Exception e) { Debug.LogError($"{target.GetType().Name}.{p.Name}: {e.Message}"); }
            }
        }

        /// <summary>
        /// Unlike Unity's deserializer, which writes only serialized fields (public or
        /// [SerializeField], not readonly or [NonSerialized]), this lookup takes any instance field
        /// of that name, private or readonly too, and falls back to a writable property.
        /// </summary>
        static (Type, Action<object, object>) FindMember(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, flags);
                if (f != null) return (f.FieldType, f.SetValue);
            }
            for (Type t = type; t != null; t = t.BaseType)
            {
                var p = t.GetProperty(name, flags);
                if (p != null && p.CanWrite) return (p.PropertyType, p.SetValue);
            }
            return (null, null);
        }

        static float F(JsonElement e) => (float)e.GetDouble();

        static object Convert(JsonElement v, Type type, Transform root)
        {
            switch (v.ValueKind)
            {
                case JsonValueKind.Null:
                case JsonValueKind.Undefined:
                    return type.IsValueType ? Activator.CreateInstance(type) : null;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return v.GetBoolean();
                case JsonValueKind.Number:
                    if (type.IsEnum) return Enum.ToObject(type, v.GetInt64());
                    if (type == typeof(object)) return v.GetDouble();
                    return System.Convert.ChangeType(v.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
                case JsonValueKind.String:
                    if (type.IsEnum) return Enum.Parse(type, v.GetString(), true);
                    return v.GetString();
                case JsonValueKind.Array:
                    return ConvertArray(v, type, root);
                default:
                    return ConvertObject(v, type, root);
            }
        }

        static object ConvertArray(JsonElement v, Type type, Transform root)
        {
            float[] n = null;
            if (v.EnumerateArray().All(e => e.ValueKind == JsonValueKind.Number))
                n = v.EnumerateArray().Select(F).ToArray();
            float At(int i, float def = 0) => n != null && i < n.Length ? n[i] : def;
            if (n != null)
            {
                if (type == typeof(Vector2)) return new Vector2(At(0), At(1));
                if (type == typeof(Vector3)) return new Vector3(At(0), At(1), At(2));
                if (type == typeof(Vector4)) return new Vector4(At(0), At(1), At(2), At(3));
                if (type == typeof(Quaternion)) return n.Length == 4 ? new Quaternion(n[0], n[1], n[2], n[3]) : Quaternion.Euler(At(0), At(1), At(2));
                if (type == typeof(Color)) return new Color(At(0), At(1), At(2), At(3, 1));
                if (type == typeof(Rect)) return new Rect(At(0), At(1), At(2), At(3));
                if (type == typeof(Keyframe)) return new Keyframe(At(0), At(1), At(2), At(3));
            }
            if (type.IsArray)
            {
                Type et = type.GetElementType();
                var items = v.EnumerateArray().ToList();
                var arr = Array.CreateInstance(et, items.Count);
                for (int i = 0; i < items.Count; i++) arr.SetValue(Convert(items[i], et, root), i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (var e in v.EnumerateArray()) list.Add(Convert(e, et, root));
                return list;
            }
            throw new Exception($"cannot convert an array to {type.Name}");
        }

        static object ConvertObject(JsonElement v, Type type, Transform root)
        {
            if (v.TryGetProperty("ref", out var r))
            {
                if (root == null) return null;
                string path = r.GetString();
                Transform t = string.IsNullOrEmpty(path) ? root : root.Find(path);
                if (t == null) throw new Exception($"no child '{path}' under {root.name}");
                if (type == typeof(GameObject)) return t.gameObject;
                if (type == typeof(Transform)) return t;
                var c = t.gameObject.GetComponent(type);
                if (c == null) throw new Exception($"no {type.Name} at '{path}'");
                return c;
            }
            if (v.TryGetProperty("res", out var res))
            {
                var o = Resources.Load(res.GetString(), type);
                if (o == null) Debug.LogWarning($"Resource not found: {res.GetString()} ({type.Name})");
                return o;
            }
            if (v.TryGetProperty("new", out var nw))
            {
                string nm = v.TryGetProperty("name", out var nn) ? nn.GetString() : nw.GetString();
                switch (nw.GetString())
                {
                    case "Material": return new Material { name = nm };
                    case "Mesh": return new Mesh { name = nm };
                    case "AudioClip": return new AudioClip { name = nm, length = v.TryGetProperty("length", out var len) ? F(len) : 1f };
                    case "Texture2D": return new Texture2D(Int(v, "width", 1), Int(v, "height", 1)) { name = nm };
                    case "RenderTexture": return new RenderTexture(Int(v, "width", 256), Int(v, "height", 256), 16) { name = nm };
                    case "Shader": return Shader.Find(nm);
                    default: throw new Exception($"cannot make a new {nw.GetString()}");
                }
            }
            if (typeof(Object).IsAssignableFrom(type)) throw new Exception($"{type.Name} needs ref, res or new");
            object inst = type.IsValueType ? Activator.CreateInstance(type) : Activator.CreateInstance(type, true);
            SetFields(inst, v, root);
            return inst;
        }
    }
}
