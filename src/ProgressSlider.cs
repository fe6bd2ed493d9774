/*
 * A slider that turns arrow keys, thumb drags and background presses or drags into a value, with
 * ScreenToValue mapping the last touch position to a slider value. Pressing the thumb stores an
 * offset that later drags add back, so the value moves with the pointer instead of jumping to it.
 * A press or drag on the background sets the value straight to the pointer position. Pointer
 * handlers do nothing under the controller input scheme. UpgradeDirection turns the hidden
 * serialized legacy fields into a fill mode, and RegisterEvents attaches the handlers.
 */
using UnityEngine;

/// <summary>
/// Slider is a very simple interactive component. An object can be attached to it's background which will be resized in accordance to the slider's value.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Interaction/NGUI Slider")]
public class ProgressSlider : ProgressSource
{
	public bool GetInvertedFlag() {
		return isInverted;
	}

	public void SetInvertedFlag(bool val) {
	}

	public void ApplyInverted(bool val) {
	}

	public float GetCurrentValue() {
		return value;
	}

	protected void OnArrowKeyNavigation(UnityEngine.KeyCode key) {
		if (base.enabled) {
			// With numberOfSteps 5 the step is 1/4 = 0.25; with one step or none it falls back to
			// 0.125.
			float step = numberOfSteps > 1 ? (1f / (numberOfSteps - 1)) : 0.125f;

			// Horizontal fills respond only to Left and Right, and other fills only to Down and
			// Up. Any other key leaves the value unchanged.
			if (fillDirection == FillMode.LeftToRight || fillDirection == FillMode.RightToLeft) {
				if (key == UnityEngine.KeyCode.LeftArrow) value = mValue - step;
				else if (key == UnityEngine.KeyCode.RightArrow) value = mValue + step;
			} else {
				if (key == UnityEngine.KeyCode.DownArrow) value = mValue - step;
				else if (key == UnityEngine.KeyCode.UpArrow) value = mValue + step;
			}
		}
	}

	protected void OnThumbPress(UnityEngine.GameObject go, bool pressed) {
		if (ScreenResizeNotifier.currentScheme == ScreenResizeNotifier.InputScheme.Controller) return;

		if (pressed) {
			mCam = ScreenResizeNotifier.currentCamera;
			// This offset keeps the grab point. If the value is 0.6 and the pointer maps to 0.5,
			// the offset is 0.1, so dragging to 0.7 gives 0.8. Without a foreground widget the
			// offset is 0.
			mOffset = (mFG == null) ? 0f : (value - ScreenToValue(ScreenResizeNotifier.lastTouchPosition));
		} else {
			if (onDragFinished != null) onDragFinished();
		}
	}

	protected void OnThumbDrag(UnityEngine.GameObject go, UnityEngine.Vector2 delta) {
		if (ScreenResizeNotifier.currentScheme == ScreenResizeNotifier.InputScheme.Controller) return;
		mCam = ScreenResizeNotifier.currentCamera;
		value = mOffset + ScreenToValue(ScreenResizeNotifier.lastTouchPosition);
	}

	protected void OnBackgroundDrag(UnityEngine.GameObject go, UnityEngine.Vector2 delta) {
		if (ScreenResizeNotifier.currentScheme == ScreenResizeNotifier.InputScheme.Controller) return;
		mCam = ScreenResizeNotifier.currentCamera;
		value = ScreenToValue(ScreenResizeNotifier.lastTouchPosition);
	}

	protected void OnBackgroundPress(UnityEngine.GameObject go, bool pressed) {
		if (ScreenResizeNotifier.currentScheme == ScreenResizeNotifier.InputScheme.Controller) return;
		mCam = ScreenResizeNotifier.currentCamera;
		// The value follows the pointer on both press and release. Only the release also raises
		// onDragFinished.
		value = ScreenToValue(ScreenResizeNotifier.lastTouchPosition);
		if (!pressed && onDragFinished != null) onDragFinished();
	}

	[UnityEngine.HideInInspector]
	[UnityEngine.SerializeField]
	private float rawValue = 1f;

	[UnityEngine.SerializeField]
	[UnityEngine.HideInInspector]
	Direction direction = Direction.Upgraded;

	[UnityEngine.SerializeField]
	[UnityEngine.HideInInspector]
	UnityEngine.Transform foreground;

	[UnityEngine.SerializeField]
	[UnityEngine.HideInInspector]
	protected bool mInverted = false;

	[System.Obsolete("Use 'fillDirection' instead")]
	public bool Inverted {
		get {
			return isInverted;
		}
		set
		{
		}
	}

	[System.Obsolete("Use 'value' instead")]
	public float LegacyValue {
		get {
			return value;
		}
		set {
			this.value = value;
		}
	}

	enum Direction {
		Horizontal,
		Vertical,
		Upgraded,
	}

	protected override void UpgradeDirection() {
		// This runs only while a legacy direction is stored. Setting Upgraded at the end makes it
		// run once.
		if (direction != Direction.Upgraded) {
			mValue = rawValue;
			if (foreground != null) mFG = foreground.GetComponent<TintedWidget>();
			if (direction == Direction.Horizontal) mFill = mInverted ? FillMode.RightToLeft : FillMode.LeftToRight;
			else mFill = mInverted ? FillMode.TopToBottom : FillMode.BottomToTop;
			direction = Direction.Upgraded;
		}
	}

	protected override void RegisterEvents() {
		// Background handlers go on the background widget if it has a collider, otherwise on this
		// object.
		UnityEngine.GameObject go = (mBG != null && mBG.collider != null) ? mBG.gameObject : gameObject;
		EventListener listener = EventListener.Get(go);
		listener.onPress += new EventListener.PressHandler(OnBackgroundPress);
		listener.onDrag += new EventListener.DragHandler(OnBackgroundDrag);

		// Thumb handlers are added only for a thumb with a collider that is not the foreground
		// widget's own transform.
		if (thumb != null && thumb.collider != null && (mFG == null || thumb != mFG.transform)) {
			go = thumb.gameObject;
			listener = EventListener.Get(go);
			listener.onPress += new EventListener.PressHandler(OnThumbPress);
			listener.onDrag += new EventListener.DragHandler(OnThumbDrag);
		}
	}
}
