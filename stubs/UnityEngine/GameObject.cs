// Stand-in for the Unity engine (headless, deterministic): GameObject (activation, components, tags, SendMessage, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        readonly Transform m_transform;
        internal bool m_activeSelf = true;
        internal readonly bool m_isTemplate;
        internal bool m_dontDestroyOnLoad;
        internal string m_tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(Engine.BuildingTemplate, name) { }
        internal GameObject(bool template, string name)
        {
            this.name = name;
            m_isTemplate = template;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (!template) Engine.Register(this);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is stored as the tag here, unlike Unity, which throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get => m_tag; set => m_tag = value; }
        public bool CompareTag(string tag) => m_tag == tag;
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_transform; t != null; t = t.m_parent)
                    if (!t.m_gameObject.m_activeSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            if (!m_isTemplate) Engine.RefreshHierarchy(this);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            var c = CreateComponent(type);
            Engine.ComponentCreated(c);
            return c;
        }
        internal Component CreateComponent(Type type)
        {
            if (type == typeof(Transform)) return m_transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            if (!m_isTemplate) Engine.Register(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_components) if (c is T t && !c.m_destroyed) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in m_components) if (c is T t && !c.m_destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var go in Descendants(includeInactive))
            {
                var c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (var go in Descendants(includeInactive))
                foreach (var c in go.m_components) if (c is T t && !c.m_destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = m_transform; t != null; t = t.m_parent)
            {
                var c = t.m_gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }


        /// <summary>This object and its descendants, depth first; inactive subtrees are skipped unless asked for.</summary>
        internal List<GameObject> Descendants(bool includeInactive)
        {
            var list = new List<GameObject>();
            if (includeInactive || activeInHierarchy) AddTree(this, includeInactive, list);
            return list;
        }
        static void AddTree(GameObject go, bool includeInactive, List<GameObject> list)
        {
            list.Add(go);
            foreach (var child in go.m_transform.m_children)
                if (includeInactive || child.m_gameObject.m_activeSelf) AddTree(child.m_gameObject, includeInactive, list);
        }

        // ---- messages ----
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (var c in m_components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || c.m_destroyed) continue;
                    var m = Messages.Find(mb.GetType(), methodName);
                    if (m == null) continue;
                    received = true;
                    Engine.Call(mb, m, value);
                }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver! (on {name})");
        }

        // ---- finding ----
        /// <summary>An active object by name, or by path from a root ("a/b").</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = path.Substring(0, slash);
                foreach (var go in Engine.LiveObjects())
                    if (go.transform.parent == null && go.name == first && go.activeInHierarchy)
                    {
                        var t = go.transform.Find(path.Substring(slash + 1));
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            foreach (var go in Engine.LiveObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }
}
