// Replacement for the NGUI widgets (UITweener, TweenAlpha, TweenScale, TweenPosition) under the names the scripts use.
using System.Collections.Generic;
using UnityEngine;

public enum TweenDirection { Reverse = -1, Forward = 1 }

/// <summary>
/// Base tween: a factor runs 0 → 1 (Forward) or 1 → 0 (Reverse) over <see cref="duration"/> seconds
/// while the component is enabled; at the end it stops (enabled = false) and calls onFinished.
/// </summary>
public abstract class DurationTween : MonoBehaviour
{
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    [SerializeField] protected float mFactor;
    [SerializeField] protected TweenDirection mDirection = TweenDirection.Forward;

    public TweenDirection Direction => mDirection;

    protected abstract void Sample(float factor);

    protected void Update()
    {
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        mFactor += mDirection == TweenDirection.Forward ? step : -step;
        if (mFactor > 0f && mFactor < 1f) { Sample(mFactor); return; }
        mFactor = Mathf.Clamp01(mFactor);
        Sample(mFactor);
        enabled = false;
        EventDelegate.Execute(onFinished);
    }

    public void PlayForward() => Play(TweenDirection.Forward);
    public void PlayReverse() => Play(TweenDirection.Reverse);

    void Play(TweenDirection direction)
    {
        mDirection = direction;
        enabled = true;
    }

    /// <summary>Puts the target at the start of the current direction (from for Forward, to for Reverse).</summary>
    public void ResetToBeginning()
    {
        mFactor = mDirection == TweenDirection.Reverse ? 1f : 0f;
        Sample(mFactor);
    }

    public void PlayFowardFromBeginning()
    {
        mDirection = TweenDirection.Forward;
        ResetToBeginning();
        PlayForward();
    }

    /// <summary>Replaces the finished callbacks with this one.</summary>
    public void SetOnFinished(EventDelegate.Callback callback) => EventDelegate.Set(onFinished, callback);

    protected static float Mix(float a, float b, float f) => f >= 1f ? b : f <= 0f ? a : a + (b - a) * f;
    protected static Vector3 Mix(Vector3 a, Vector3 b, float f) => f >= 1f ? b : f <= 0f ? a : a + (b - a) * f;
}

/// <summary>Fades the widget on the same object (or its own alpha value when there is none).</summary>
public class AlphaTween : DurationTween
{
    public float from = 1f;
    public float to = 1f;

    TintedWidget mWidget;
    bool mLooked;
    float mAlpha = 1f;

    public float value
    {
        get { Find(); return mWidget != null ? mWidget.alpha : mAlpha; }
        set { Find(); if (mWidget != null) mWidget.alpha = value; else mAlpha = value; }
    }

    void Find()
    {
        if (mLooked) return;
        mLooked = true;
        mWidget = GetComponent<TintedWidget>();
    }

    protected override void Sample(float factor) => value = Mix(from, to, factor);
}

/// <summary>Scales the transform's localScale.</summary>
public class ScaleTween : DurationTween
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Sample(float factor) => transform.localScale = Mix(from, to, factor);
}

/// <summary>Moves the transform's localPosition.</summary>
public class PositionTween : DurationTween
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float factor) => transform.localPosition = Mix(from, to, factor);
}
