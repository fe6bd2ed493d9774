// Stand-in for the Unity engine (headless, deterministic): Animator (plain state) and AnimationCurve/Keyframe (real evaluation).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string m_name;
        internal float m_length, m_normalizedTime;
        public bool IsName(string name) => m_name == name || m_name != null && m_name.EndsWith("." + name);
        public float length => m_length;
        public float normalizedTime => m_normalizedTime;
        public int shortNameHash => Animator.StringToHash(m_name ?? "");
    }

    /// <summary>Plain state: the current state name (set by Play), parameters, speed. A state "lasts" stateLength seconds of engine time.</summary>
    public sealed class Animator : Behaviour
    {
        [NonSerialized] string m_state = "";
        [NonSerialized] double m_stateStart;
        [NonSerialized] readonly Dictionary<string, object> m_params = new Dictionary<string, object>();
        public float speed = 1f;
        /// <summary>Seconds a state lasts, for GetCurrentAnimatorStateInfo (no clips here).</summary>
        public float stateLength = 1f;

        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_state = stateName;
            m_stateStart = Engine.s_time - normalizedTime * stateLength / Math.Max(0.0001f, speed);
        }
        public string CurrentState => m_state;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float t = stateLength > 0 ? (float)((Engine.s_time - m_stateStart) * speed / stateLength) : 1f;
            return new AnimatorStateInfo { m_name = m_state, m_length = stateLength, m_normalizedTime = t };
        }

        public void SetTrigger(string name) => m_params[name] = true;
        public void ResetTrigger(string name) => m_params.Remove(name);
        public void SetBool(string name, bool value) => m_params[name] = value;
        public bool GetBool(string name) => m_params.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => m_params[name] = value;
        public int GetInteger(string name) => m_params.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => m_params[name] = value;
        public float GetFloat(string name) => m_params.TryGetValue(name, out var v) && v is float f ? f : 0f;
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0; outTangent = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    /// <summary>Hermite interpolation between keys; clamped outside the key range.</summary>
    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] m_keys;
        public AnimationCurve() { m_keys = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get => (Keyframe[])m_keys.Clone();
            set { m_keys = (Keyframe[])(value ?? new Keyframe[0]).Clone(); Array.Sort(m_keys, (a, b) => a.time.CompareTo(b.time)); }
        }
        public int length => m_keys.Length;
        public Keyframe this[int index] => m_keys[index];
        public int AddKey(float time, float value)
        {
            var list = new List<Keyframe>(m_keys) { new Keyframe(time, value) };
            keys = list.ToArray();
            return Array.FindIndex(m_keys, k => k.time == time);
        }

        public float Evaluate(float t)
        {
            if (m_keys.Length == 0) return 0f;
            if (t <= m_keys[0].time) return m_keys[0].value;
            if (t >= m_keys[m_keys.Length - 1].time) return m_keys[m_keys.Length - 1].value;
            int i = 1;
            while (m_keys[i].time < t) i++;
            Keyframe k0 = m_keys[i - 1], k1 = m_keys[i];
            float dt = k1.time - k0.time;
            if (dt <= 0) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float s = (t - k0.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * k0.value + (s3 - 2 * s2 + s) * k0.outTangent * dt
                 + (-2 * s3 + 3 * s2) * k1.value + (s3 - s2) * k1.inTangent * dt;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tan = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, tan), new Keyframe(timeEnd, valueEnd, tan, 0));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
            => new AnimationCurve(new Keyframe(timeStart, valueStart, 0, 0), new Keyframe(timeEnd, valueEnd, 0, 0));
    }
}
