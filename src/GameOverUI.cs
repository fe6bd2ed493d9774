/*
 * Drives the game-over screen. ShowUI plays the failure sound and fills the score labels. When a
 * rewarded ad is ready, it also shows a continue offer with a five-second draining circle, run by
 * a countdown timer that Update ticks. OpenUI and CloseUI attach and detach SetContinueBtnState as
 * the platform's ads-state listener, so an ad that becomes ready while the screen is open can
 * still reveal the offer. The continue button sends the ad result to ContinueVideoFinish. Restart
 * and back run RestartGame or ReturnToMenu behind a black transition, delayed 0.2 s when
 * ShowInterstitialAds returns true.
 */
using UnityEngine;
using System.Collections;

public class GameOverUI : MonoBehaviour
{
	public TextLabel ScoreLabel;

	public TextLabel BestScoreLabel;

	public SpriteWidget CircleSp;

	public GameObject ContinueObj;

	/// <summary>
	/// True while the continue offer is shown. SetContinueBtnState acts only while this is false,
	/// so repeated ready signals change nothing, and ShowUI sets it again on each opening.
	/// </summary>
	private bool IsShowContinueAD;

	private CountdownTimer CircleTimer;

	public GameObject CircleObj;

	public GameObject RestartObj;

	/// <summary>
	/// Countdown length in seconds. It is used both for the circle fill and for the two-second
	/// restart threshold.
	/// </summary>
	private float MaxCircleTime = 5f;

	private void ReturnToMenu()
	{
		CloseUI();
		Singleton<UIManager>.Instance.uimenu.SetShowLevel(false);
		Singleton<UIManager>.Instance.uimenu.ShowUI();
		// SetBestScore is handed the current Score, so it has to run before ResetScore.
		SaveData.SetBestScore(Singleton<GameManager>.Instance.Score);
		Singleton<GameManager>.Instance.CheckShipState(ShipData.ShipCheckType.Score);
		Singleton<GameManager>.Instance.ResetScore();
		SaveData.ResetScoreCheckState();
		Singleton<BaseManager>.Instance.ClearAllBase();
		Singleton<StackTowerManager>.Instance.ClearStack();
		Singleton<StackTowerManager>.Instance.StopEngine(false);
		Singleton<RingManager>.Instance.ClearRings();
		Singleton<PlayerController>.Instance.SetStartState();
		Singleton<CameraManager>.Instance.CameraStart();
		Singleton<BallFireController>.Instance.ClearFirePower();
		FlurryEvents.SetDeadFlag(false);
		FlurryEvents.ClickContinueBackBtn();
	}

	private void Update()
	{
		// The timer stays null until the first ShowUI creates it.
		if (CircleTimer != null)
		{
			CircleTimer.TimerUpdate(Time.deltaTime);
		}
	}

	public void OnClickContinueBtn()
	{
		FlurryEvents.ClickVideoBtn();
		// This is an assignment, not an added handler, so it replaces whatever finish handler was
		// set before.
		Platform.Instance.OnUnityAdsFinished = ContinueVideoFinish;
		Singleton<GameManager>.Instance.ShowRewardVideo();
	}

	public void OpenUI()
	{
		ObjectUtil2.SetActive(base.gameObject, true);
		// Takes over the ads-state listener, so an ad that becomes ready now shows the continue offer.
		Platform.Instance.OnUnityAdsStateChange = SetContinueBtnState;
	}

	public void CloseUI()
	{
		ObjectUtil2.SetActive(base.gameObject, false);
		// Detaching the listener stops an ad becoming ready from reopening the continue buttons
		// while the screen is hidden.
		Platform.Instance.OnUnityAdsStateChange = null;
	}

	private void OnCircleTimeUp()
	{
		ObjectUtil2.SetActive(RestartObj, true);
		ObjectUtil2.SetActive(CircleObj, false);
		ObjectUtil2.SetActive(ContinueObj, false);
	}

	private void RestartGame()
	{
		CloseUI();
		SaveData.SetBestScore(Singleton<GameManager>.Instance.Score);
		Singleton<GameManager>.Instance.CheckShipState(ShipData.ShipCheckType.Score);
		Singleton<GameManager>.Instance.ResetScore();
		SaveData.ResetScoreCheckState();
		Singleton<StackTowerManager>.Instance.ClearStack();
		Singleton<PlayerController>.Instance.PlayerReset();
		Singleton<GameManager>.Instance.StartNewLevel();
		Singleton<SoundManager>.Instance.PlayGameMusic();
		Singleton<GameManager>.Instance.CheckFlurryLevelPlay();
		Singleton<BallFireController>.Instance.ClearFirePower();
		FlurryEvents.SetDeadFlag(false);
		FlurryEvents.ClickRestartBtn();
	}

	public void OnClickRestartBtn()
	{
		Singleton<SoundManager>.Instance.PlayButtonSound();
		if (Singleton<GameManager>.Instance.ShowInterstitialAds())
		{
			StartCoroutine(PlayRestartEfeect());
		}
		else
		{
			Singleton<UIManager>.Instance.uiblack.PlayBlackTransition(RestartGame);
		}
	}

	private IEnumerator PlayRestartEfeect()
	{
		float time = 0f;
		// The loop yields one frame at a time until at least 0.2 s of frame time has passed.
		while (time < 0.2f)
		{
			yield return 0;
			time += Time.deltaTime;
		}
		Singleton<UIManager>.Instance.uiblack.PlayBlackTransition(RestartGame);
	}

	public void OnClickBackBtn()
	{
		Singleton<SoundManager>.Instance.PlayButtonSound();
		if (Singleton<GameManager>.Instance.ShowInterstitialAds())
		{
			StartCoroutine(PlayBackstartEfeect());
		}
		else
		{
			Singleton<UIManager>.Instance.uiblack.PlayBlackTransition(ReturnToMenu);
		}
	}

	public void SetContinueBtnState(bool isReady)
	{
		if (isReady && !IsShowContinueAD)
		{
			IsShowContinueAD = true;
			ObjectUtil2.SetActive(ContinueObj, true);
			ObjectUtil2.SetActive(CircleObj, true);
		}
	}

	public void ContinueVideoFinish(bool isSuccess)
	{
		if (isSuccess)
		{
			Singleton<SoundManager>.Instance.StopFailureSound();
			CloseUI();
			Singleton<GameManager>.Instance.ContinueGame();
			SaveData.SetreviveTimes(1);
			Singleton<GameManager>.Instance.CheckShipState(ShipData.ShipCheckType.ReviveTimes);
			if (Platform.Instance.OnUnityAdsStateChange != null)
			{
				Platform.Instance.OnUnityAdsStateChange(Platform.Instance.IsUnityAdsReady);
			}
			FlurryEvents.VideoReviveFinish();
		}
		else if (Platform.Instance.OnUnityAdsStateChange != null)
		{
			Platform.Instance.OnUnityAdsStateChange(Platform.Instance.IsUnityAdsReady);
		}
		// This is reported whether or not the video succeeded.
		Singleton<GameManager>.Instance.RewardedVideoDisplayed(isSuccess);
	}

	private IEnumerator PlayBackstartEfeect()
	{
		float time = 0f;
		while (time < 0.2f)
		{
			yield return 0;
			time += Time.deltaTime;
		}
		Singleton<UIManager>.Instance.uiblack.PlayBlackTransition(ReturnToMenu);
	}

	private void OnCircleTimeChange(float elapsedTime)
	{
		// Example: at 3 s elapsed out of 5, the fill is 1 - 0.6 = 0.4 and 2 s remain, which meets
		// the threshold, so restart appears beside continue until OnCircleTimeUp hides the offer.
		CircleSp.fillAmount = 1f - elapsedTime / MaxCircleTime;
		if (MaxCircleTime - elapsedTime <= 2f)
		{
			ObjectUtil2.SetActive(RestartObj, true);
		}
	}

	public void ShowUI()
	{
		Singleton<SoundManager>.Instance.PlayFailureSound();
		UIManager.CurrentUIType = UIManager.UIType.FailureUI;
		OpenUI();
		ScoreLabel.text = Singleton<GameManager>.Instance.Score.ToString();
		BestScoreLabel.text = string.Format("{0}", SaveData.GetBestScore());
		if (CircleTimer == null)
		{
			CircleTimer = new CountdownTimer();
			CircleTimer.OnTimeChange = OnCircleTimeChange;
			CircleTimer.OnTimeUp = OnCircleTimeUp;
		}
		if (Platform.Instance.IsUnityAdsReady)
		{
			// The circle is refilled before the timer restarts, because an earlier countdown
			// leaves it drained.
			CircleSp.fillAmount = 1f;
			ObjectUtil2.SetActive(CircleObj, true);
			ObjectUtil2.SetActive(ContinueObj, true);
			ObjectUtil2.SetActive(RestartObj, false);
			CircleTimer.SetTimerStart(MaxCircleTime, true);
			IsShowContinueAD = true;
		}
		else
		{
			IsShowContinueAD = false;
			ObjectUtil2.SetActive(CircleObj, false);
			ObjectUtil2.SetActive(ContinueObj, false);
			ObjectUtil2.SetActive(RestartObj, true);
		}
		FlurryEvents.ScoreLevel(Singleton<GameManager>.Instance.Score);
		// The stored best is a string parsed to long. The score is saved only on restart or back,
		// so this compares against the previous best, and an equal score also counts.
		if (Singleton<GameManager>.Instance.Score >= long.Parse(SaveData.GetBestScore()))
		{
			FlurryEvents.BestScoreLevel(Singleton<GameManager>.Instance.Score);
		}
		FlurryEvents.SetDeadFlag(true);
		FlurryEvents.EnterDeathUI(IsShowContinueAD);
	}
}
