// Replacement for the NGUI widgets (UICamera's screen events, UIGrid, UIScrollView) under the names the scripts use.
using System;
using UnityEngine;

/// <summary>The UI camera: input state for the widgets, the selected object that arrow keys go to, and a screen-size watcher.</summary>
public class ScreenResizeNotifier : MonoBehaviour
{
    public enum InputScheme { Mouse, Touch, Controller }

    public static InputScheme currentScheme = InputScheme.Touch;
    /// <summary>Screen position of the last touch (set by the host when it simulates one).</summary>
    public static Vector2 lastTouchPosition;
    public static Camera currentCamera;
    /// <summary>The last object pressed; an arrow key goes to it as OnArrowKeyNavigation(KeyCode).</summary>
    public static GameObject selectedObject;
    static readonly KeyCode[] Arrows = { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow };

    /// <summary>Raised when Screen.width or Screen.height has changed since the last frame.</summary>
    public static event Action onScreenResize;

    int mWidth, mHeight;

    protected void Awake()
    {
        Camera cam = GetComponent<Camera>();
        if (cam != null) currentCamera = cam;
        mWidth = Screen.width;
        mHeight = Screen.height;
    }

    /// <summary>A touch on go (the host's): it becomes the selected object, then its listener hears the press.</summary>
    public static void Press(GameObject go, bool pressed)
    {
        selectedObject = go;
        EventListener.Get(go).onPress?.Invoke(go, pressed);
    }

    protected void Update()
    {
        if (selectedObject != null)
            foreach (KeyCode key in Arrows)
                if (Input.GetKeyDown(key)) selectedObject.SendMessage("OnArrowKeyNavigation", key, SendMessageOptions.DontRequireReceiver);
        if (Screen.width == mWidth && Screen.height == mHeight) return;
        mWidth = Screen.width;
        mHeight = Screen.height;
        onScreenResize?.Invoke();
    }
}

/// <summary>Lays its active children out in a column, cellHeight apart, going up from its origin.</summary>
public class ItemGrid : MonoBehaviour
{
    public float cellHeight = 200f;

    public void Reposition()
    {
        int row = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf) continue;
            Vector3 p = child.localPosition;
            child.localPosition = new Vector3(0f, row * cellHeight, p.z);
            row++;
        }
    }
}

/// <summary>A scroll view (UIScrollView): its content starts where it was placed.</summary>
public class ShipScrollView : MonoBehaviour
{
    Vector3 mStart;
    bool mHasStart;

    protected void Awake() { mStart = transform.localPosition; mHasStart = true; }

    /// <summary>Scrolls back to the start.</summary>
    public void ResetPosition()
    {
        if (mHasStart) transform.localPosition = mStart;
    }
}
