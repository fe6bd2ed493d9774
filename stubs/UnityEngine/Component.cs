// Stand-in for the Unity engine (headless, deterministic): Component, Behaviour, MonoBehaviour (Invoke, coroutines), yield instructions, message lookup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;
        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject?.transform;
        public override string name
        {
            get => m_gameObject != null ? m_gameObject.name : base.name;
            set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; }
        }
        public string tag { get => m_gameObject.tag; set => m_gameObject.tag = value; }
        public bool CompareTag(string tag) => m_gameObject.CompareTag(tag);

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_gameObject.GetComponent(type);
        public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => m_gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();

        public void SendMessage(string methodName) => m_gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => m_gameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => m_gameObject.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => m_gameObject.SendMessage(methodName, value, options);

        /// <summary>
        /// In this stub the obsolete renderer and collider properties still return the component
        /// through GetComponent. In current Unity, using them is a compile-time error.
        /// </summary>
        [Obsolete("Use GetComponent<Renderer>()")] public Renderer renderer => GetComponent<Renderer>();
        [Obsolete("Use GetComponent<Collider>()")] public Collider collider => GetComponent<Collider>();
    }

    /// <summary>A component that can be enabled; the engine tracks Awake/OnEnable/Start state here.</summary>
    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        internal bool m_awoken, m_onEnabled, m_started, m_deferred;

        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                Engine.Refresh(this);
            }
        }

        internal virtual void EngineAwake() { }
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
        internal virtual void EngineDestroy() { }
    }

    public class MonoBehaviour : Behaviour
    {
        Messages m_msgs;
        internal Messages Msgs => m_msgs ??= Messages.For(GetType());

        internal override void EngineAwake() => Engine.Call(this, Msgs.Awake);
        internal override void EngineEnable() => Engine.Call(this, Msgs.OnEnable);
        internal override void EngineDisable() => Engine.Call(this, Msgs.OnDisable);
        internal override void EngineDestroy() => Engine.Call(this, Msgs.OnDestroy);

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);
        public void CancelInvoke() => Engine.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Find(GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return Engine.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.routine == routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.methodName == methodName);

    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A running coroutine; yielding it waits for it to finish.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal Wait wait;
        internal double resumeAt;
        internal Coroutine waitFor;
        internal AsyncOperation waitOp;
        internal int yieldFrame;
        internal enum Wait { NextFrame, Seconds, EndOfFrame, Coroutine, Operation }
    }

    /// <summary>Per-type lookup of message methods by name (any access level, inherited ones too).</summary>
    internal sealed class Messages
    {
        static readonly Dictionary<Type, Messages> s_types = new Dictionary<Type, Messages>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy,
            OnTriggerEnter, OnApplicationPause, OnApplicationFocus, OnApplicationQuit;

        public static Messages For(Type t)
        {
            if (s_types.TryGetValue(t, out var m)) return m;
            m = new Messages
            {
                Awake = Find(t, "Awake"), OnEnable = Find(t, "OnEnable"), Start = Find(t, "Start"),
                Update = Find(t, "Update"), FixedUpdate = Find(t, "FixedUpdate"), LateUpdate = Find(t, "LateUpdate"),
                OnDisable = Find(t, "OnDisable"), OnDestroy = Find(t, "OnDestroy"), OnTriggerEnter = Find(t, "OnTriggerEnter"),
                OnApplicationPause = Find(t, "OnApplicationPause"), OnApplicationFocus = Find(t, "OnApplicationFocus"),
                OnApplicationQuit = Find(t, "OnApplicationQuit"),
            };
            s_types[t] = m;
            return m;
        }

        /// <summary>The most derived instance method with that name taking no or one parameter.</summary>
        public static MethodInfo Find(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out var found)) return found;
            MethodInfo best = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && best == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
                        && (best == null || m.GetParameters().Length < best.GetParameters().Length))
                        best = m;
            s_methods[(type, name)] = best;
            return best;
        }
    }
}
