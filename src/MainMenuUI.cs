/*
 * Drives the main menu screen: the coin counter, the level/logo header, the navigation buttons and
 * a daily gift popup whose progress is kept in SaveData as a bonus state of 0 (not reserved), 1
 * (reserved), 2 (waiting to be claimed) or 3 (claimed). ShowUI lays out the menu and, while the
 * gift series is unfinished, schedules CheckDailyGift, which moves the state forward when the
 * stored day differs from today and may open the popup. The popup buttons then change the state,
 * grant coins and close the popup. Coin grants can count up on screen through a CountdownTimer
 * that Update ticks every frame.
 */
using UnityEngine;
using DG.Tweening;

public class MainMenuUI : MonoBehaviour {
    public TextLabel DiamondLabel;
    public TextLabel BestLabel;
    public TextLabel NextlevelLabel;
    public GameObject LevelObj;
    public GameObject LogoObj;
    public SpriteWidget TipsFlag;
    /// <summary>
    /// Set by SetShowLevel or SetLevelShownFlag; when true, ShowUI shows the level and score panel
    /// in place of the logo.
    /// </summary>
    bool ShowLevel;
    public GameObject BounsObj;
    public GameObject CharacterObj;
    public GameObject SettingObj;
    public SpriteWidget BounsTips;
    /// <summary>
    /// Created in Start with its callbacks wired, so calls that use it need Start to have run.
    /// </summary>
    CountdownTimer CoinTimer;
    float CoinSlipMaxTime;
    int StartCoinNum;
    int TargetCoinNum;
    public ScaleTween CoinScaleAnima;
    /// <summary>
    /// True only on the very first menu entry, when CheckDailyGift shows no popup;
    /// OnClickReserveBtn then records today's dates itself.
    /// </summary>
    bool FirstShowTime = false;
    public GameObject StarsEffect;
    bool IsShowBouns = false;
    public GameObject PopBounsObj;
    public GameObject reserveBtn;
    public GameObject GetNowBtn;
    public GameObject ClaimBtn;
    public GameObject ClaimedBtn;
    public AlphaTween alphaTween;
    public ScaleTween scaleTween;
    public SpriteWidget TitleSp;
    public TextLabel DesLabel;
    public TextLabel Des1Label;
    public TextLabel CoinRewardLabel;
    /// <summary>
    /// Set only while the popup is in state 2, so the player cannot dismiss it without claiming.
    /// </summary>
    bool IsNeedClaim = false;
    public GameObject popCloseObj;
    public void OnClickPopCloseBtn()
    {
        if (IsNeedClaim)
        {//処於需要領取既定發放時 禁止點關閉按鈕
            return;
        }
        // Playing both tweens in reverse lets OnScaleTweenFinished deactivate the popup once the
        // shrink ends, instead of hiding it at once.
        Singleton<SoundManager>.Instance.PlayButtonSound();
        alphaTween.PlayReverse();
        scaleTween.PlayReverse();
        UIManager.CurrentUIType = UIManager.UIType.MainUI;
    }

    //===========================================彈窗金幣更新相關	
    public void UpdateCoin(int Amount)
    {
        SaveData.SetCoin(Amount);
        DiamondLabel.Text = SaveData.GetCurCoin().ToString();
        // Starts the pulse only if it is not already running; OnCoinScaleFinished plays it back,
        // giving one grow-and-shrink per change.
        if (!CoinScaleAnima.enabled)
        {
            CoinScaleAnima.PlayForward();
        }
    }

    public void SetCoinAndRefreshAlt(int Amount)
    {
        SaveData.SetCoin(Amount);
        DiamondLabel.Text = SaveData.GetCurCoin().ToString();
        if (!CoinScaleAnima.enabled)
        {
            CoinScaleAnima.PlayForward();
        }
    }
    public void UpdatePlayerTips(bool show)
    {
        TipsFlag.enabled = show;
    }


    void UpdateCoin(float t)
    {
        // Mathf.Lerp clamps the fraction to 0..1; with start 100, target 160, max time 3 and t
        // 1.5, this shows 130.
        int value = (int)Mathf.Lerp(StartCoinNum, TargetCoinNum, t / CoinSlipMaxTime);
        DiamondLabel.Text  = value.ToString();
        if (!CoinScaleAnima.enabled)
        {
            CoinScaleAnima.PlayForward();
        }
    }

    void ChangeStateToPlayerUI()
    {
        CloseUI();
        // Runs as the black transition's callback, so the menu is hidden behind the fade before
        // the character screen appears.
        Singleton<UIManager>.Instance.uicharacter.ShowUI(null);
    }
    public void PlayBtn()
    {
        ObjectUtil2.SetActive(this.gameObject, false);
        UIManager.CurrentUIType = UIManager.UIType.GameUI;
        Singleton<GameManager>.Instance.PlayStartFromMenu();
    }
    public void SetLevelShownFlag(bool value)
    {
        ShowLevel = value;
    }
    public void OnClickSetting()
    {
        Singleton<UIManager>.Instance.uisetting.ShowUI();
        Singleton<SoundManager>.Instance.PlayButtonSound();
    }
    void Update()
    {
        // Advances the coin count-up; the timer raises OnCoinTimeChange while running and
        // OnCoinTimeUp at the end.
        CoinTimer.TimerUpdate(Time.deltaTime);
    }

    public void SetShowLevel(bool value)
    {
        ShowLevel = value;
    }


    void OnCoinTimeChange(float t)
    {
        // The cast truncates, so in-between values round down; OnCoinTimeUp then writes the exact
        // saved total.
        int value = (int)Mathf.Lerp(StartCoinNum, TargetCoinNum, t / CoinSlipMaxTime);
        DiamondLabel.Text = value.ToString();
        if (!CoinScaleAnima.enabled)
        {
            CoinScaleAnima.PlayForward();
        }
    }



    public void OnClickPlayerBtn()
    {
        Singleton<SoundManager>.Instance.PlayButtonSound();
        Singleton<UIManager>.Instance.uiblack.PlayBlackTransition(new SkyManager.SkyCallback(ChangeStateToPlayerUI));
    }
    public void OnClickClaimBtn()
    {
        // Must be cleared before OnClickPopCloseBtn below, which returns early while a claim is
        // pending and would leave the popup open.
        IsNeedClaim = false;
        FlurryEvents.BounsClaim(SaveData.GetBounsTimes() + 1);
        // The reward is indexed by the claim count before it is incremented below, so the first
        // claim uses BounsNum[0].
        UpdateCoinWithTime(SkyManager.BounsNum[SaveData.GetBounsTimes()], 3f);
        SaveData.SetBounsState(3);
        Singleton<CelebrationEffects>.Instance.ShowGoldFallEffect();
        SaveData.SetBounsTimes(SaveData.GetBounsTimes() + 1);
        OnClickPopCloseBtn();
        SetBounsTipsVisible(false);
    }

    void Awake()
    {
        // Registered in Awake so the popup's close handler exists before any tween can finish.
        scaleTween.SetOnFinished(new EventDelegate.Callback(OnScaleTweenFinished));
    }

    public void UpdateCoinWithTime(int Amount, float NumChangeTime)
    {
        // Start, saved and target totals are read around SetCoin so the display slides from the
        // old total to the new one over NumChangeTime seconds.
        StartCoinNum = SaveData.GetCurCoin();
        SaveData.SetCoin(Amount);
        TargetCoinNum = SaveData.GetCurCoin();
        CoinSlipMaxTime = NumChangeTime;
        CoinTimer.SetTimerStart(CoinSlipMaxTime, true);
        if (!CoinScaleAnima.enabled)
        {
            CoinScaleAnima.PlayForward();
        }
    }

    public void ShowMainMenu()
    {
        ObjectUtil2.SetActive(this.gameObject, true);
        Singleton<GameManager>.Instance.PlayStartFromMenu();
    }
 
    public void OnClickGetNowBtn()
    {
        Singleton<SoundManager>.Instance.PlayButtonSound();
        FlurryEvents.BounsVideoClaim(SaveData.GetBounsTimes() + 1);
        // The callback is set before the video is requested so the result of this view reaches
        // OnRewardVideoFinished.
        Platform.Instance.OnUnityAdsFinished = new RewardVideoCallback(OnRewardVideoFinished);
        Singleton<GameManager>.Instance.ShowRewardVideo();
    }
    private void SetBounsTipsVisible(bool visible) 
    {
        BounsTips.enabled = visible;
    }
    private void OnRewardVideoFinished(bool success)
    {
        if (success)
        {
            // Same grant path as OnClickClaimBtn, but reached from state 1 through the video
            // button, skipping the wait for the next day.
            UpdateCoinWithTime(SkyManager.BounsNum[SaveData.GetBounsTimes()], 3f);
            SaveData.SetBounsState(3);
            Singleton<CelebrationEffects>.Instance.ShowGoldFallEffect();
            SaveData.SetBounsTimes(SaveData.GetBounsTimes() + 1);
            OnClickPopCloseBtn();
        }
        // Called whether or not the video succeeded, so GameManager hears about every attempt.
        Singleton<GameManager>.Instance.RewardedVideoDisplayed(success);
    }

    void ShowBounsPop()
    {
        IsShowBouns = true;
        UIManager.CurrentUIType = UIManager.UIType.BounsUI;
        ObjectUtil2.SetActive(this.PopBounsObj.gameObject, true);
        // Refreshing before the tweens start means the popup opens already showing the buttons and
        // text for the current state.
        RefreshBounsPop();
        alphaTween.PlayForward();
        scaleTween.PlayForward();
    }
    void OnCoinScaleFinished()
    {
        if (CoinScaleAnima.Direction == TweenDirection.Forward)
        {
            CoinScaleAnima.PlayReverse();
        }

    }

    void OnScaleTweenFinished()
    {
        // Only the reverse run (closing) deactivates the popup; the forward run that opens it
        // leaves it active.
        if (scaleTween.Direction == TweenDirection.Reverse)
        {
            ObjectUtil2.SetActive(PopBounsObj, false);
        }
    }
    public void WatchVideoForBonus()
    {
        Singleton<SoundManager>.Instance.PlayButtonSound();
        FlurryEvents.BounsVideoClaim(SaveData.GetBounsTimes() + 1);
        Platform.Instance.OnUnityAdsFinished = new RewardVideoCallback(OnRewardVideoFinished);
        Singleton<GameManager>.Instance.ShowRewardVideo();
    }

    public void ShowUI()
    {
        UIManager.CurrentUIType = UIManager.UIType.MainUI;
        if (QualityManager.IsQualityEnabled)
        {            
            ObjectUtil.SetActiveRecursive(StarsEffect, true);
        }
        else
        {            
            ObjectUtil.SetActiveRecursive(StarsEffect, false);
        }
        ObjectUtil2.SetActive(this.gameObject, true);
        ObjectUtil2.SetActive(this.PopBounsObj, false);
        DiamondLabel.Text = SaveData.GetCurCoin().ToString();
        if (ShowLevel)
        {
            // Level and best score are filled only on this branch; otherwise the logo takes the
            // panel's place.
            NextlevelLabel.Text = "SPACE " + SaveData.GetCurLevel().ToString();
            BestLabel.Text = string.Format("{0}", Singleton<GameManager>.Instance.Score);
            ObjectUtil2.SetActive(this.LevelObj.gameObject, true);
            ObjectUtil2.SetActive(this.LogoObj.gameObject, false);
        }
        else
        {
            ObjectUtil2.SetActive(this.LevelObj.gameObject, false);
            ObjectUtil2.SetActive(this.LogoObj.gameObject, true);
        }
        UpdatePlayerTips(Singleton<GameManager>.Instance.IsHaveStoreTips());
        ObjectUtil2.SetActive(this.CharacterObj, true);
        ObjectUtil2.SetActive(this.SettingObj, true);
        // With the gift series finished the bonus button is hidden and the other two buttons sit
        // symmetrically at x ±140; otherwise the bonus button keeps its slot and the character
        // button moves to the centre.
        if (SaveData.IsFinishBouns())
        {
            ObjectUtil2.SetActive(this.BounsObj, false);
            CharacterObj.transform.localPosition = new Vector3(-140f, 252f, 0f);
            SettingObj.transform.localPosition = new Vector3(140f, 252f, 0f);
        }
        else
        {
            ObjectUtil2.SetActive(this.BounsObj, true);
            CharacterObj.transform.localPosition = new Vector3(0f, 252f, 0f);
            SettingObj.transform.localPosition = new Vector3(190f, 252f, 0f);

            // The delay lets the menu appear before CheckDailyGift may open the popup over it.
            Invoke("CheckDailyGift", 0.5f);
        }        
        Singleton<SoundManager>.Instance.PlayBGMusic(0, 0.5f, 0.5f);
    }
    void Start()
    {
        CoinTimer = new CountdownTimer();
        CoinTimer.OnTimeChange = new TimeChangeHandler(OnCoinTimeChange);
        CoinTimer.OnTimeUp = new TimeUpHandler(OnCoinTimeUp);
        CoinScaleAnima.SetOnFinished(new EventDelegate.Callback(OnCoinScaleFinished));
    }
    private void CheckDailyGift()
    {
        if (SaveData.GetEnterMenuTimes() == 0)
        {
            FirstShowTime = true;
            SaveData.SetEnterMenuTimes(1);
        }
        else
        {
            FirstShowTime = false;
            // Whole days counted from DateTime's zero tick in local time, so the value changes at
            // local midnight and is compared as a string.
            long today = new System.TimeSpan(System.DateTime.Now.Ticks).Days;
            // Progress happens only when the stored bonus day or reserve day is not today, so
            // reopening the menu later the same day changes nothing.
            if (!SaveData.GetBounsDay().Equals(today.ToString()) || !SaveData.GetBounsReserveDay().Equals(today.ToString()))
            { //預約日期不相等
                // Example: reserved yesterday (state 1), opened today, the state becomes 2 and the
                // claim popup appears; claimed yesterday (state 3), it resets to 0 and the reserve
                // popup appears.
                if (SaveData.GetBounsState() == 3)
                {//進入遊戲全重制領取狀態
                    SaveData.SetBounsState(0);
                }
                if (SaveData.GetBounsState() == 0)
                {//若主動進UI前是未預約狀態就開啟彈窗預約
                    ShowBounsPop();
                    SaveData.SetBounsReserveday(today.ToString());
                }
                else if (SaveData.GetBounsState() == 1)
                {//若主動進UI前是已經預約狀態將預約狀態改為需要領取狀態
                    SaveData.SetBounsState(2);
                }
                if (SaveData.GetBounsState() == 2)
                {//若主動進UI前已經是需要領取狀態



                    ShowBounsPop();
                }

                // Recording today after the state changes makes later checks the same day skip
                // this block.
                SaveData.SetBounsday(today.ToString());
            }
            if (SaveData.GetBounsState() == 0 || SaveData.GetBounsState() == 2)
            {//如果需要預約和需要領取則需要顯示預約小紅點提示玩家點下預約獎勵
                SetBounsTipsVisible(true);
            }
            else
            {//应该出现的机会全部没有出现所以小红点为false
                SetBounsTipsVisible(false);
            }
        }
    }
    public void OnClickBounsPopBtn()
    {
        Singleton<SoundManager>.Instance.PlayButtonSound();
        ShowBounsPop();
    }

    void RefreshBounsPop()
    {
        // Every state starts from a clean popup: no pending claim, empty texts and a visible close
        // button, and each branch then turns on its own parts.
        IsNeedClaim = false;
        DesLabel.Text = string.Empty;
        Des1Label.Text = string.Empty;
        ObjectUtil2.SetActive(popCloseObj, true);
        CoinRewardLabel.Text = SkyManager.BounsNum[SaveData.GetBounsTimes()].ToString();        
        if (SaveData.GetBounsState() == 0)
        {
            ObjectUtil2.SetActive(reserveBtn, true);
            ObjectUtil2.SetActive(GetNowBtn, false);
            ObjectUtil2.SetActive(ClaimBtn, false);
            ObjectUtil2.SetActive(ClaimedBtn, false);
            DesLabel.Text = "Reserve gifts and get them for free tomorrow";
            TitleSp.SpriteName = "Gift_Reservation_Title";
            TitleSp.MakePixelPerfect();
        }
        else if (SaveData.GetBounsState() == 1)
        {
            ObjectUtil2.SetActive(reserveBtn, false);
            // The video button appears only when an ad is ready; otherwise the message goes to the
            // second label, which wraps the text over two lines.
            if (Platform.Instance.IsUnityAdsReady)
            {
                ObjectUtil2.SetActive(GetNowBtn, true);
                DesLabel.Text = "You have made a reservation, you will get free gift tomorrow.";
            }
            else
            {
                ObjectUtil2.SetActive(GetNowBtn,false);
                Des1Label.Text = "You have made a reservation,\n you will get free gift tomorrow.";
            }
            ObjectUtil2.SetActive(ClaimBtn, false);
            ObjectUtil2.SetActive(ClaimedBtn, false);
            TitleSp.SpriteName = "Gift_Reservation_Title";
            TitleSp.MakePixelPerfect();
        }
        else if (SaveData.GetBounsState() == 2)
        {
            ObjectUtil2.SetActive(reserveBtn, false);
            ObjectUtil2.SetActive(GetNowBtn, false);
            ObjectUtil2.SetActive(ClaimBtn, true);
            ObjectUtil2.SetActive(ClaimedBtn, false);
            // In state 2 the close button is hidden and IsNeedClaim set, so Claim is the only way
            // out.
            ObjectUtil2.SetActive(popCloseObj, false);
            TitleSp.SpriteName = "Today_Gift_Title";
            TitleSp.MakePixelPerfect();
            IsNeedClaim = true;
        }
        else if (SaveData.GetBounsState() == 3)
        {
            ObjectUtil2.SetActive(reserveBtn, false);
            ObjectUtil2.SetActive(GetNowBtn, false);
            ObjectUtil2.SetActive(ClaimBtn, false);
            ObjectUtil2.SetActive(ClaimedBtn, true);
            TitleSp.SpriteName = "Today_Gift_Title";
            TitleSp.MakePixelPerfect();
            // Once claimed the count has already been incremented, so the previous index shows the
            // amount just granted.
            CoinRewardLabel.Text = SkyManager.BounsNum[SaveData.GetBounsTimes() - 1].ToString();
        }
    }

    public void CloseUI()
    {
        ObjectUtil2.SetActive(this.gameObject, false);
    }

    /// <summary>
    /// Takes ShowUI's steps for the character screen: it records CharacterUI as the current screen
    /// and deactivates this menu's own object.
    /// </summary>
    public void ShowCharacterUI()
    {
        UIManager.CurrentUIType = UIManager.UIType.CharacterUI;
        if (QualityManager.IsQualityEnabled)
        {
            ObjectUtil.SetActiveNonRecursive(StarsEffect, true);
        }
        else
        {
            ObjectUtil.SetActiveRecursive(StarsEffect, false);
        }
        ObjectUtil2.SetActive(this.gameObject, false);
        ObjectUtil2.SetActive(this.PopBounsObj, true);
        DiamondLabel.Text = SaveData.GetCurCoin().ToString();
        if (ShowLevel)
        {
            NextlevelLabel.Text = "'" + SaveData.GetCurLevel().ToString();
            BestLabel.Text = string.Format("{0}", Singleton<GameManager>.Instance.Score);
            ObjectUtil2.SetActive(this.LevelObj.gameObject, false);
            ObjectUtil2.SetActive(this.LogoObj.gameObject, true);
        }
        else
        {
            ObjectUtil2.SetActive(this.LevelObj.gameObject, false);
            ObjectUtil2.SetActive(this.LogoObj.gameObject, false);
        }
        UpdatePlayerTips(Singleton<GameManager>.Instance.IsHaveStoreTips());
        ObjectUtil2.SetActive(this.CharacterObj, false);
        ObjectUtil2.SetActive(this.SettingObj, false);
        if (SaveData.IsFinishBouns())
        {
            ObjectUtil2.SetActive(this.BounsObj, false);
            CharacterObj.transform.localPosition = new Vector3(1106f, 159f, 1300f);
            SettingObj.transform.localPosition = new Vector3(1758f, 1716f, 1482f);
        }
        else
        {
            ObjectUtil2.SetActive(this.BounsObj, true);
            CharacterObj.transform.localPosition = new Vector3(168f, 206f, 925f);
            SettingObj.transform.localPosition = new Vector3(286f, 448f, 1125f);
            Invoke("Sky_03", 1303f);
        }
        Singleton<SoundManager>.Instance.PlayBGMusic(0, 484f, 1192f);
    }
    public void OnClickReserveBtn()
    {
        // Only an unreserved gift can be reserved, so repeated taps cannot move a state that is
        // already further on.
        if (SaveData.GetBounsState() == 0)
        {//如果是未预约状态才允许变成预约状态
            SaveData.SetBounsState(1);
            SetBounsTipsVisible(false);
            FlurryEvents.BounsReserve(SaveData.GetBounsTimes() + 1);
            OnClickPopCloseBtn();
            // On the first visit CheckDailyGift stored no dates, so they are written here; without
            // this the next entry the same day would treat the reservation as a day old and ask to
            // claim it.
            if (FirstShowTime)
            {
                long today = new System.TimeSpan(System.DateTime.Now.Ticks).Days;
                if (!SaveData.GetBounsDay().Equals(today.ToString()))
                {
                    SaveData.SetBounsday(today.ToString());
                }
                if (!SaveData.GetBounsReserveDay().Equals(today.ToString()))
                {
                    SaveData.SetBounsReserveday(today.ToString());
                }
            }
        }

    }
    private void OnCoinTimeUp()
    {
        // Ends the count-up on the exact saved total, covering any value the truncating lerp
        // stopped short of.
        DiamondLabel.Text = SaveData.GetCurCoin().ToString();
    }
}
