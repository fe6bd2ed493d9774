// Replacement for the NGUI widgets (EventDelegate, UIEventListener) under the names the scripts use.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A callback kept in a list (onChange, onFinished).</summary>
public class EventDelegate
{
    public delegate void Callback();

    readonly Callback mCallback;

    public EventDelegate(Callback callback) { mCallback = callback; }

    public void Execute() => mCallback?.Invoke();

    /// <summary>Adds the callback unless the list already holds it.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null || callback == null) return null;
        foreach (EventDelegate d in list)
            if (d.mCallback == callback) return d;
        var added = new EventDelegate(callback);
        list.Add(added);
        return added;
    }

    /// <summary>Replaces the list's callbacks with this one.</summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        list.Clear();
        return Add(list, callback);
    }

    /// <summary>Calls every callback in order (on a copy, so callbacks may change the list).</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray()) d.Execute();
    }
}

/// <summary>Per-object touch events; the host calls onPress/onDrag to simulate touches.</summary>
public class EventListener : MonoBehaviour
{
    public delegate void PressHandler(GameObject go, bool pressed);
    public delegate void DragHandler(GameObject go, Vector2 delta);

    public PressHandler onPress;
    public DragHandler onDrag;

    public static EventListener Get(GameObject go)
    {
        EventListener listener = go.GetComponent<EventListener>();
        if (listener == null) listener = go.AddComponent<EventListener>();
        return listener;
    }
}
