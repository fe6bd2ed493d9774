// The host's part: blank placeholders for what only art fills in a scene (materials, meshes, sounds, curves, effects).
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host;

static class Art
{
    public static T Blank<T>(string name) where T : Object => (T)Blank(typeof(T), name);

    public static Object Blank(Type t, string name)
    {
        Object o;
        if (t == typeof(AudioClip)) o = Clip(name, 1f);
        else if (t == typeof(Texture) || t == typeof(Texture2D)) o = new Texture2D(2, 2);
        else if (t == typeof(Material)) o = new Material((Shader)null);
        else o = (Object)Activator.CreateInstance(t, true);
        o.name = name;
        return o;
    }

    /// <summary>A silent clip of the given length (AudioSource.isPlaying lasts that long).</summary>
    public static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    /// <summary>An easing curve going straight from 0 to 1.</summary>
    public static AnimationCurve Curve() => AnimationCurve.Linear(0f, 0f, 1f, 1f);
}

/// <summary>Effect objects the game's pools expect.</summary>
static class Effects
{
    /// <summary>A pooled bullet effect: child i is the particle of bullet type i.</summary>
    public static void BulletParticle(GameObject go)
    {
        W.Comp<BulletParticleItem>(go);
        int n = ConfigData.GetBulletDataList().Count;
        for (int i = 0; i < n; i++) W.Comp<ParticleSystem>(W.Node("Type" + (i + 1), go));
    }
}
