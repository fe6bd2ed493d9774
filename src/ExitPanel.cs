/*
 * Runs the exit confirmation dialog, which opens and closes with a fade and a scale tween played
 * together. Opening methods set the shared UIManager.CurrentUIType, activate the object and play
 * both tweens forward. Cancel plays them in reverse, and the panel is deactivated only when the
 * scale tween finishes reversing. Confirm hands quitting to GameManager.
 */
using UnityEngine;

public class ExitPanel : MonoBehaviour
{
	public AlphaTween alphaTween;

	public ScaleTween scaleTween;

	private void Awake()
	{
		// Only the scale tween's finish ends the dialog, so the alpha tween's timing does not
		// decide when the object turns off.
		scaleTween.SetOnFinished(OnScaleTweenFinished);
	}

	private void OnScaleTweenFinished()
	{
		// The forward finish also lands here, and the dialog must stay open then.
		if (scaleTween.Direction == TweenDirection.Reverse)
		{
			CloseUI();
		}
	}

	public void OnClickOk()
	{
		Singleton<GameManager>.Instance.QuitGame();
	}

	public void OnClickCancle()
	{
		Singleton<SoundManager>.Instance.PlayButtonSound();
		alphaTween.PlayReverse();
		scaleTween.PlayReverse();
		// The state goes back to MainUI at once, while the panel is still fading out, so a second
		// Escape reopens the dialog through UIManager.
		UIManager.CurrentUIType = UIManager.UIType.MainUI;
	}

	public void ShowCharacterUI()
	{
		UIManager.CurrentUIType = UIManager.UIType.CharacterUI;
		ObjectUtil2.SetActive(base.gameObject, true);
		alphaTween.PlayForward();
		scaleTween.PlayForward();
	}

	public void CloseToCharacter()
	{
		// These methods set the UI state and deactivate the object, then start both tweens
		// forward.
		UIManager.CurrentUIType = UIManager.UIType.CharacterUI;
		ObjectUtil2.SetActive(base.gameObject, false);
		alphaTween.PlayForward();
		scaleTween.PlayForward();
	}

	public void ShowRateUI()
	{
		UIManager.CurrentUIType = UIManager.UIType.RateUI;
		ObjectUtil2.SetActive(base.gameObject, true);
		alphaTween.PlayForward();
		scaleTween.PlayForward();
	}

	public void ShowUI()
	{
		UIManager.CurrentUIType = UIManager.UIType.ExitUI;
		ObjectUtil2.SetActive(base.gameObject, true);
		alphaTween.PlayForward();
		scaleTween.PlayForward();
	}

	public void PrepareExit()
	{
		UIManager.CurrentUIType = UIManager.UIType.ExitUI;
		ObjectUtil2.SetActive(base.gameObject, false);
		alphaTween.PlayForward();
		scaleTween.PlayForward();
	}

	public void CloseUI()
	{
		ObjectUtil2.SetActive(base.gameObject, false);
	}

	public void HidePanel()
	{
		ObjectUtil2.SetActive(base.gameObject, false);
	}
}
