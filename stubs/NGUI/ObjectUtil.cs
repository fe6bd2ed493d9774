// Replacement for the NGUI widgets (NGUITools helpers) under the names the scripts use.
using UnityEngine;

public static class ObjectUtil
{
    /// <summary>Sets the object and every descendant active or inactive.</summary>
    public static void SetActiveRecursive(GameObject go, bool state)
    {
        if (go == null) return;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++) SetActiveRecursive(t.GetChild(i).gameObject, state);
        go.SetActive(state);
    }

    /// <summary>Sets only the object itself active or inactive.</summary>
    public static void SetActiveNonRecursive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }
}

public static class ObjectUtil2
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    /// <summary>Sets the layer of the object and every descendant.</summary>
    public static void SetLayer(GameObject go, int layer)
    {
        if (go == null) return;
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++) SetLayer(t.GetChild(i).gameObject, layer);
    }

    static bool sLoaded;
    static float sVolume = 1f;

    /// <summary>The global UI sound volume 0..1, kept in PlayerPrefs ("Sound", default 1).</summary>
    public static float soundVolume
    {
        get
        {
            if (!sLoaded) { sLoaded = true; sVolume = PlayerPrefs.GetFloat("Sound", 1f); }
            return sVolume;
        }
        set
        {
            if (sLoaded && sVolume == value) return;
            sLoaded = true;
            sVolume = value;
            PlayerPrefs.SetFloat("Sound", value);
        }
    }
}
