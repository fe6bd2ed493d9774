using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the named animation clips of its object on the engine clock and calls back when a clip
/// ends. Each clip name plays on its own; playing a name again restarts it and drops its earlier
/// callback.
/// </summary>
public class AnimationTool : MonoBehaviour
{
    private const float DefaultLength = 0.5f;

    // Clip lengths in seconds; other clips take DefaultLength.
    private static readonly Dictionary<string, float> ClipLengths = new Dictionary<string, float>
    {
        { "Tower_In_A", 1f },
        { "Tower_In_A 2", 1f },
        { "Idel", 2f },
        { "Shoot", 0.3f }
    };

    // Clips that move their object: the local position they start from; they end at local zero.
    private static readonly Dictionary<string, Vector3> ClipMoveFrom = new Dictionary<string, Vector3>
    {
        { "Tower_In_A", Vector3.up * 3f }
    };

    private class ClipPlay
    {
        public string name;
        public float length;
        public float time;
        public bool loop;
        public SkyManager.SkyCallback onStart;
        public SkyManager.SkyCallback onEnd;
    }

    private readonly List<ClipPlay> playing = new List<ClipPlay>();

    /// <summary>
    /// Plays the clip once, forward, whatever play is (TankFireController passes false when the
    /// ship stops flying); callback runs when it ends.
    /// </summary>
    public void PlayAnima(string name, bool play, SkyManager.SkyCallback callback = null)
    {
        Play(name, false, null, callback);
    }

    /// <summary>
    /// play true loops the clip until it is called again with false.
    /// </summary>
    public void PlayAnimaContinue(string name, bool play)
    {
        if (play)
        {
            Play(name, true, null, null);
        }
        else
        {
            playing.RemoveAll(p => p.name == name);
        }
    }

    public bool IsPlaying(string name)
    {
        return playing.Exists(p => p.name == name);
    }

    /// <summary>
    /// Animator state: callback runs on the first frame the state plays, endCallback when it ends.
    /// </summary>
    public void PlayAnimator(string state, SkyManager.SkyCallback callback, SkyManager.SkyCallback endCallback)
    {
        Play(state, false, callback, endCallback);
    }

    private void Play(string name, bool loop, SkyManager.SkyCallback onStart, SkyManager.SkyCallback onEnd)
    {
        playing.RemoveAll(p => p.name == name);
        float length;
        if (!ClipLengths.TryGetValue(name, out length))
        {
            length = DefaultLength;
        }
        playing.Add(new ClipPlay { name = name, length = length, loop = loop, onStart = onStart, onEnd = onEnd });
    }

    private void Update()
    {
        // A snapshot, since callbacks may start or stop clips.
        foreach (ClipPlay clip in playing.ToArray())
        {
            if (!playing.Contains(clip))
            {
                continue;
            }
            if (clip.onStart != null)
            {
                SkyManager.SkyCallback onStart = clip.onStart;
                clip.onStart = null;
                onStart();
            }
            clip.time += Time.deltaTime;
            Vector3 from;
            if (ClipMoveFrom.TryGetValue(clip.name, out from))
            {
                transform.localPosition = Vector3.Lerp(from, Vector3.zero, clip.time / clip.length);
            }
            if (clip.time < clip.length)
            {
                continue;
            }
            if (clip.loop)
            {
                clip.time -= clip.length;
                continue;
            }
            // Removed before the callback, which may play this clip again.
            playing.Remove(clip);
            if (clip.onEnd != null)
            {
                clip.onEnd();
            }
        }
    }
}
