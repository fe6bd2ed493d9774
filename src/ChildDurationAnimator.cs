/*
 * Sets each child DurationTween's duration from the current shared progress.
 */
using UnityEngine;
using DG.Tweening;

public class ChildDurationAnimator : MonoBehaviour
{
	public void SetDurationToCurrentProgress()
	{
		DurationTween[] tweens = GetComponentsInChildren<DurationTween>();
		foreach (DurationTween tween in tweens)
		{
			// Mathf.Lerp clamps progress to 0..1, so durations run from 2.0 at 0 to 0.5 at 1 (1.25
			// at 0.5).
			tween.duration = Mathf.Lerp(2.0f, 0.5f, ProgressSource.current.progress);
		}
	}
}
