// Stand-in for the Unity engine (headless, deterministic): Animator (plain state) and AnimationCurve/Keyframe (Hermite evaluation).
using System;

namespace UnityEngine
{
    /// <summary>Plain state: the state last played, speed.</summary>
    public sealed class Animator : Behaviour
    {
        [NonSerialized] string m_state = "";
        public float speed = 1f;
        /// <summary>
        /// Play only records the name here. Unlike Unity's Animator, no state is entered, nothing
        /// animates and speed has no effect.
        /// </summary>
        public void Play(string stateName) => m_state = stateName;
    }

    [Serializable]
    public struct Keyframe
    {
        /// <summary>
        /// Unlike Unity's Keyframe, this one has no weights, so Evaluate always uses unweighted
        /// Hermite tangents.
        /// </summary>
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
    }
}
