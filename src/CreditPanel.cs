/*
 * Shows a credits panel that fades in after about a second and fades out on return to the exit
 * dialog. The fade-in is a coroutine that waits on frame time. The fade's finish callback hides
 * the panel, but only after a reverse fade. While the panel is up, the shared UI state is CreditUI
 * and the back key is turned off.
 */
using System.Collections;
using UnityEngine;

public class CreditPanel : MonoBehaviour
{
	public AlphaTween AlphaAnima;

	private void Awake()
	{
		// The tween calls CloseUI at the end of both fade-in and fade-out, so CloseUI must check
		// the direction itself.
		AlphaAnima.SetOnFinished(CloseUI);
	}

	public void CloseUI()
	{
		// Without this check the panel would deactivate right after it finished fading in.
		if (AlphaAnima.Direction == TweenDirection.Reverse)
		{
			ObjectUtil2.SetActive(base.gameObject, false);
		}
	}

	public void ShowUI()
	{
		// With the listener off, UIManager ignores Escape until ReturnToExitUI turns it back on.
		Singleton<UIManager>.Instance.IsBackListnerEnable = false;
		UIManager.CurrentUIType = UIManager.UIType.CreditUI;
		ObjectUtil2.SetActive(base.gameObject, true);
		StartCoroutine(StartShow());
	}

	public void ReturnToExitUI()
	{
		Singleton<UIManager>.Instance.IsBackListnerEnable = true;
		UIManager.CurrentUIType = UIManager.UIType.ExitUI;
		// Nothing is hidden here; the reverse fade's finish callback hides the panel.
		PlayAlphaAnima();
	}

	public void OpenCredit()
	{
		Singleton<UIManager>.Instance.IsBackListnerEnable = false;
		UIManager.CurrentUIType = UIManager.UIType.CreditUI;
		ObjectUtil2.SetActive(base.gameObject, true);
		StartCoroutine(StartShow());
	}

	public void ShowCreditDelayed()
	{
		Singleton<UIManager>.Instance.IsBackListnerEnable = false;
		UIManager.CurrentUIType = UIManager.UIType.CreditUI;
		ObjectUtil2.SetActive(base.gameObject, true);
		StartCoroutine(StartShowDelayed());
	}

	public void PlayAlphaAnima()
	{
		AlphaAnima.PlayReverse();
	}

	public void HideIfReversed()
	{
		if (AlphaAnima.Direction == TweenDirection.Reverse)
		{
			ObjectUtil2.SetActive(base.gameObject, false);
		}
	}

	private IEnumerator StartShow()
	{
		float elapsed = 0f;
		// Time is added only after each frame's yield, so at least one frame passes; at 60 fps
		// this is about 60 frames.
		while (elapsed < 1f)
		{
			yield return 0;
			elapsed += Time.deltaTime;
		}
		AlphaAnima.PlayForward();
	}

	private IEnumerator StartShowDelayed()
	{
		float elapsed = 0f;
		while (elapsed < 1f)
		{
			yield return 0;
			elapsed += Time.deltaTime;
		}
		AlphaAnima.PlayForward();
	}
}
