// Replacement for the NGUI widgets (UIProgressBar, UIScrollBar) under the names the scripts use.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A progress bar: a value 0..1 shown as the foreground widget's fill amount (and the thumb's
/// place along the bar); changing it calls onChange with <see cref="current"/> set to this bar.
/// </summary>
public class ProgressSource : MonoBehaviour
{
    public enum FillMode { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

    public delegate void OnDragFinished();

    /// <summary>The bar whose onChange is running.</summary>
    public static ProgressSource current;

    public Transform thumb;
    public int numberOfSteps;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public OnDragFinished onDragFinished;

    [SerializeField] protected TintedWidget mBG;
    [SerializeField] protected TintedWidget mFG;
    [SerializeField] protected float mValue = 1f;
    [SerializeField] protected FillMode mFill = FillMode.LeftToRight;

    protected Camera mCam;
    protected float mOffset;

    /// <summary>The value, rounded to the nearest step when numberOfSteps > 1.</summary>
    public float value
    {
        get
        {
            if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
            return mValue;
        }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            float before = this.value;
            mValue = v;
            if (before == this.value) return;
            ForceUpdate();
            if (enabled && gameObject.activeInHierarchy) Notify();
        }
    }

    public float Value { get => value; set => this.value = value; }
    public float progress { get => value; set => this.value = value; }

    public FillMode fillDirection
    {
        get => mFill;
        set { if (mFill != value) { mFill = value; ForceUpdate(); } }
    }

    public bool isInverted => mFill == FillMode.RightToLeft || mFill == FillMode.TopToBottom;

    bool Horizontal => mFill == FillMode.LeftToRight || mFill == FillMode.RightToLeft;

    protected void Start()
    {
        UpgradeDirection();
        RegisterEvents();
        Notify();
        ForceUpdate();
    }

    void Notify()
    {
        if (current != null) return;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = null; }
    }

    protected virtual void UpgradeDirection() { }

    protected virtual void RegisterEvents() { }

    /// <summary>Shows the value: the foreground's fill amount and the thumb's position.</summary>
    protected void ForceUpdate()
    {
        float v = value;
        if (mFG != null) mFG.fillAmount = v;
        TintedWidget w = mFG != null ? mFG : mBG;
        if (thumb != null && w != null)
        {
            float f = (isInverted ? 1f - v : v) - 0.5f;
            Vector3 local = Horizontal ? new Vector3(f * w.width, 0f, 0f) : new Vector3(0f, f * w.height, 0f);
            thumb.position = w.transform.TransformPoint(local);
        }
    }

    /// <summary>The value at a screen point, from the foreground (or background) widget's rectangle
    /// as seen by mCam (or the UI camera).</summary>
    protected float ScreenToValue(Vector2 screenPos)
    {
        TintedWidget w = mFG != null ? mFG : mBG;
        if (w == null) return value;
        Vector3 a = w.transform.TransformPoint(new Vector3(-0.5f * w.width, -0.5f * w.height, 0f));
        Vector3 b = w.transform.TransformPoint(new Vector3(0.5f * w.width, 0.5f * w.height, 0f));
        Camera cam = mCam != null ? mCam : ScreenResizeNotifier.currentCamera;
        if (cam != null)
        {
            a = cam.WorldToScreenPoint(a);
            b = cam.WorldToScreenPoint(b);
        }
        float v = Horizontal ? Mathf.InverseLerp(a.x, b.x, screenPos.x) : Mathf.InverseLerp(a.y, b.y, screenPos.y);
        return isInverted ? 1f - v : v;
    }
}

/// <summary>A scroll view's bar: a progress bar whose value is the scroll amount.</summary>
public class ScrollBar : ProgressSource { }
