/*
 * Runs a two-panel rating popup whose transitions are driven by tween callbacks rather than direct
 * calls. Each button sets State, then plays tweens in reverse, and the finish handlers read State
 * to decide whether to swap to the second panel, close, or do nothing. State 0 means the first
 * panel is up or being dismissed without further action, 1 means switch to the second panel, 2
 * means close after the first panel, and 3 means the second panel is showing.
 */
using UnityEngine;

public class RateDialog : MonoBehaviour 
{
	public AlphaTween alphaTween;
	public ScaleTween scale0Tween;
	public ScaleTween scale1Tween;
	private int State = 0;
	
	/// <summary>
	/// Callbacks must be registered before any tween finishes, or the panel swap and close never
	/// happen.
	/// </summary>
	void Awake()
	{
		scale0Tween.SetOnFinished(new EventDelegate.Callback(OnScale0Finished));
		scale1Tween.SetOnFinished(new EventDelegate.Callback(OnScale1Finished));
	}

	private void OnScale0Finished()
	{
		// Only reverse completions matter, so the forward play from ShowUI does not trigger a swap
		// or close.
		if (scale0Tween.Direction == TweenDirection.Reverse)
		{
			// With State 0, for example from OnClickLater, nothing follows and the dialog object
			// stays active.
			if (State == 1)
			{
				ObjectUtil2.SetActive (scale0Tween.gameObject, false);
				ObjectUtil2.SetActive (scale1Tween.gameObject, true);
				scale1Tween.PlayForward();
				// Marking 3 here lets OnClickBack route the back button to the second panel's
				// cancel path.
				State = 3;
			}
			else if (State == 2)
			{
				CloseUI();
			}
		}
	}
	
	private void OnScale1Finished()
	{
		if (scale1Tween.Direction == TweenDirection.Reverse)
		{
			CloseUI();
		}
	}
	
	public void OnClickYeah()
	{
		State = 1;
		Singleton<SoundManager>.Instance.PlayButtonSound();
		scale0Tween.PlayReverse();
	}
	
	public void ResetToFirstStep()
	{
		State = 0;
		Singleton<SoundManager>.Instance.PlayButtonSound();
		scale0Tween.PlayReverse();
	}
	
	public void RateAndClose()
	{
		Platform.Rating();
        OnClickCancle();
    }

	public void OnClickLater()
	{
		State = 0;
		Singleton<SoundManager>.Instance.PlayButtonSound();
		scale0Tween.PlayReverse();
	}
	
	public void OnClickNotReally()
	{
		State = 2;
		Singleton<SoundManager>.Instance.PlayButtonSound();
		alphaTween.PlayReverse();
		scale0Tween.PlayReverse();
		UIManager.CurrentUIType = UIManager.UIType.ResultUI;
	}
	
	public void OnClickRate()
	{
		Platform.Rating();
		OnClickCancle();
	}
	
	public void OnClickCancle()
	{
		Singleton<SoundManager>.Instance.PlayButtonSound();
		alphaTween.PlayReverse();
		scale1Tween.PlayReverse();
		UIManager.CurrentUIType = UIManager.UIType.ResultUI;
	}
	
	public void OnClickCharacter()
	{
		State = 0;
		Singleton<SoundManager>.Instance.PlayButtonSound();
		alphaTween.PlayReverse();
		scale0Tween.PlayReverse();
		UIManager.CurrentUIType = UIManager.UIType.CharacterUI;
	}

    public void ShowUI()
    {
        State = 0;
        UIManager.CurrentUIType = UIManager.UIType.RateUI;
        ObjectUtil2.SetActive(gameObject, true);
        SaveData.SetRateState();
        // The second panel starts inactive here and is enabled only after the first panel shrinks
        // away; ShowCharacterRate leaves it active instead.
        ObjectUtil2.SetActive(scale1Tween.gameObject, false);
        alphaTween.PlayForward();
        scale0Tween.PlayForward();
    }

    public void ShowCharacterRate()
	{
		State = 0;
		UIManager.CurrentUIType = UIManager.UIType.CharacterUI;
		ObjectUtil2.SetActive(gameObject, true);
		SaveData.SetRateState();
		ObjectUtil2.SetActive(scale1Tween.gameObject, true);
		alphaTween.PlayForward();
		scale0Tween.PlayForward();
	}
	
	/// <summary>
	/// States 1 and 2 are mid-transition, so the back button is ignored then.
	/// </summary>
	public void OnClickBack()
	{
		if ( State == 0 )
		{
			OnClickNotReally();
		}
		else if ( State == 3 )
		{
			OnClickCancle();
		}
	}
	
	public void CloseUI()
	{
		ObjectUtil2.SetActive(gameObject, false);
	}
}
