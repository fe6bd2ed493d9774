// Stand-in for the Unity engine (headless, deterministic): AudioClip and AudioSource (playback state on the engine clock, no sound).
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>Seconds; blank clips last one second.</summary>
        public float length = 1f;
        internal AudioClip() { }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    /// <summary>isPlaying is true from Play until Stop, or until the clip's length has passed (a looping source keeps playing).</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        [NonSerialized] bool m_playing;
        [NonSerialized] double m_startedAt;

        public bool isPlaying
        {
            get
            {
                if (!m_playing || clip == null) return false;
                if (loop) return true;
                if (Engine.s_time - m_startedAt >= clip.length / Math.Max(0.01f, Math.Abs(pitch)) - 1e-6) m_playing = false;
                return m_playing;
            }
        }

        public void Play()
        {
            if (!m_enabled || !gameObject.activeInHierarchy) return;
            m_playing = clip != null;
            m_startedAt = Engine.s_time;
        }
        public void Stop() { m_playing = false; }
        /// <summary>Fire and forget: does not change isPlaying.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        internal override void EngineEnable() { if (playOnAwake && clip != null) Play(); }
        internal override void EngineDisable() => Stop();
    }
}
