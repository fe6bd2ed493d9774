// The host's part: the player's touches and keys, and the few things the Unity player itself delivers (focus, screen size).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host;

static class Player
{
    /// <summary>The object named by "NAME" or "NAME/child/path", if it is shown.</summary>
    static GameObject Shown(string path)
    {
        var parts = path.Split('/');
        var go = EngineHost.Find(parts[0]);
        for (int i = 1; go != null && i < parts.Length; i++)
        {
            Transform child = null;
            foreach (Transform c in go.transform) if (c.name == parts[i]) { child = c; break; }
            go = child != null ? child.gameObject : null;
        }
        if (go == null) { Errors.Say("no object " + path); return null; }
        if (!go.activeInHierarchy) { Errors.Say(path + " is not shown"); return null; }
        return go;
    }

    static MethodInfo Handler(GameObject go, string method) => go.GetComponents<MonoBehaviour>()
        .Select(b => b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        .FirstOrDefault(m => m != null);

    /// <summary>
    /// A button's click: SendMessage to the handler it is wired to — on the object itself or, for a button given by
    /// its path, on the nearest object up the path that has the handler (the panel).
    /// </summary>
    public static void Tap(string obj, string method, string arg)
    {
        var go = Shown(obj);
        if (go == null) return;
        if (obj.Contains('/'))
            while (Handler(go, method) == null && go.transform.parent != null) go = go.transform.parent.gameObject;
        if (arg == null) { go.SendMessage(method); return; }
        var m = Handler(go, method);
        var p = m != null && m.GetParameters().Length == 1 ? m.GetParameters()[0].ParameterType : null;
        go.SendMessage(method, p == null ? arg : Convert(arg, p));
    }

    public static object Convert(string s, Type t)
    {
        if (t == typeof(string)) return s;
        if (t.IsEnum) return Enum.Parse(t, s, true);
        return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    public static KeyCode Key(string name) => name.ToLowerInvariant() switch
    {
        "left" => KeyCode.LeftArrow, "right" => KeyCode.RightArrow, "up" => KeyCode.UpArrow, "down" => KeyCode.DownArrow,
        _ => (KeyCode)Enum.Parse(typeof(KeyCode), name, true),
    };

    /// <summary>Touches a slider's bar, drags to the point at fraction f of its length and lets go.</summary>
    public static void Drag(string obj, float f)
    {
        var go = Shown(obj);
        var bar = go == null ? null : go.GetComponent<ProgressSource>();
        if (bar == null) { if (go != null) Errors.Say(obj + " is no slider"); return; }
        var w = W.Get<TintedWidget>(bar, "mFG") ?? W.Get<TintedWidget>(bar, "mBG");
        var cam = ScreenResizeNotifier.currentCamera;
        Vector3 a = w.transform.TransformPoint(new Vector3(-0.5f * w.width, -0.5f * w.height, 0f));
        Vector3 b = w.transform.TransformPoint(new Vector3(0.5f * w.width, 0.5f * w.height, 0f));
        if (cam != null) { a = cam.WorldToScreenPoint(a); b = cam.WorldToScreenPoint(b); }
        if (bar.isInverted) f = 1f - f;
        Vector3 p = a + (b - a) * f;
        var listener = go.GetComponent<EventListener>();
        if (listener == null) { Errors.Say(obj + " takes no touches"); return; }
        ScreenResizeNotifier.lastTouchPosition = new Vector2(p.x, p.y);
        ScreenResizeNotifier.Press(go, true);
        listener.onDrag?.Invoke(go, Vector2.zero);
        ScreenResizeNotifier.Press(go, false);
    }

    /// <summary>An inspector edit: sets FIELD on the first behaviour of OBJ that has it.</summary>
    public static void SetField(string obj, string field, string value)
    {
        var go = EngineHost.Find(obj);
        if (go == null) { Errors.Say("no object " + obj); return; }
        foreach (var b in go.GetComponents<MonoBehaviour>())
        {
            Type t;
            try { t = W.MemberType(b, field); } catch (MissingMemberException) { continue; }
            W.Set(b, field, Convert(value, t));
            return;
        }
        Errors.Say("no field " + field + " on " + obj);
    }

    /// <summary>Platform.TakeScreenshot as a share button would start it, sharing the file it writes.</summary>
    public static void Screenshot()
    {
        var p = Platform.Instance;
        p.StartCoroutine(p.TakeScreenshot(null, path => Platform.ShareImage(path, "My space ring score", 0)));
        EngineHost.Step();
    }
}
