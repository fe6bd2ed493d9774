/*
 * Runs the in-game HUD: the score, an animated coin count, a power meter that enables a big shot
 * when full, near-miss score popups, best-score tips, and a vertical progress bar with one dot per
 * sublevel and a marker that climbs as hits are landed. CreateDots sizes the bar, and
 * SetHitCountValues and UpdateHitText place the marker from that size, so CreateDots must run
 * first. Start wires the coin timer and tween callbacks, and Update ticks the timer each frame.
 * The shared powerNum, compared with PowerItemLists.Count, decides whether the fire button does
 * anything.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class GameHud : MonoBehaviour
{
    int hitCount;

    int rewardHitCount;
    float HitAddYPos;
    float CurYpos;
    public TextLabel levelnamelabel;
    public TextLabel scorelabel;

    public SpriteWidget BestTipsSp;
    public AlphaTween BestTipsAlpha;
    public ScaleTween BestScaleAnima;

    public TextLabel[] NearMissScoreLabel;
    public AlphaTween[] NearAlpha;
    public PositionTween[] PosAnima;
    int NearMissCounter = 0;

    public SpriteWidget ProgressSp;
    public ItemGrid gridPar;
    public List<LevelProgressController> Pointlist;

    public Transform SelectPointTra;
    public TextLabel SelectLabel;
    /// <summary>
    /// Height in bar units of one sublevel segment; it also sets the dot grid spacing and the
    /// marker's travel per sublevel.
    /// </summary>
    int LevelLength = 80;

    public SpriteWidget PowerBtn;
    public ScaleTween PowerAnima;
    public TextLabel DiamondLabel;

    bool IsShowPowerSlider;
    bool IsCanFirePower;
    public List<GameObject> PowerItemLists = new List<GameObject> ();

    public Transform startPoint;
    CountdownTimer CoinTimer;
    float CoinSlipMaxTime;
    int StartCoinNum;
    int TargetCoinNum;
    public ScaleTween CoinScaleAnima;

    public ScaleTween ScoreScaleAnima;

    public TextLabel PowerLabel;
    int powerNum;

    public void CloseUI () {
        ObjectUtil2.SetActive (gameObject, false);
        Platform.ShowFeatureView ();
    }

    /// <summary>
    /// Slides the power button to x = -80 (hidden). The flag makes repeated calls no-ops, and
    /// DOKill stops a running slide so the two moves never fight.
    /// </summary>
    public void HidePowerSlider () {
        if (IsShowPowerSlider) {
            IsShowPowerSlider = false;
            PowerBtn.transform.DOKill (false);
            PowerBtn.transform.DOLocalMoveX (-80, 0.5f, false);
        }
    }

    /// <summary>
    /// Resets the slider to its hidden spot at once, with no tween, so a new session always starts
    /// hidden, then syncs coins, power and the level title from saved data.
    /// </summary>
    public void ShowUI () {
        UIManager.CurrentUIType = UIManager.UIType.GameUI;
        ObjectUtil2.SetActive (gameObject, true);
        DiamondLabel.text = SaveData.GetCurCoin ().ToString ();
        RefreshPowerState ();
        IsShowPowerSlider = false;
        PowerBtn.transform.localPosition = new Vector3 (-80, PowerBtn.transform.localPosition.y, 0);
        levelnamelabel.text = string.Format ("SPACE {0}", SaveData.GetCurLevel ());
        Platform.HideFeatureView ();
    }

    void HideBestTips () {
        ObjectUtil2.SetActive (BestTipsAlpha.gameObject, false);
    }

    public void ShowPowerSlider () {
        if (!IsShowPowerSlider) {
            IsShowPowerSlider = true;
            PowerBtn.transform.DOKill (false);
            PowerBtn.transform.DOLocalMoveX (80, 0.5f, false);
        }
    }

    #region Tips
    /// <summary>
    /// Type 0 and 1 pick the icon; any other type keeps whatever sprite was set last. The score
    /// argument is not used.
    /// </summary>
    public void ShowBestTips (int type, long score) {
        if (type == 0) {
            BestTipsSp.spriteName = "Best_Score_ICON";
        } else if (type == 1) {
            BestTipsSp.spriteName = "Best_Today_ICON";
        }
        BestTipsSp.transform.localPosition = new Vector3 (0, 380, 0);
        ObjectUtil2.SetActive (BestTipsSp.gameObject, true);
        BestTipsSp.transform.DOKill (false);
        BestTipsAlpha.SetOnFinished (new EventDelegate.Callback (HideBestTips));
        BestTipsAlpha.PlayFowardFromBeginning ();
        BestScaleAnima.PlayFowardFromBeginning ();

    }
    #endregion

    void UpdatePowerObj () {
        // Shows the first powerNum meter items and hides the rest; for example, powerNum 3 with 5
        // items shows items 0 to 2.
        for (int i = 0; i < PowerItemLists.Count; i++) {

            if (i < powerNum)
                ObjectUtil2.SetActive (PowerItemLists [i], true);
            else
                ObjectUtil2.SetActive (PowerItemLists [i], false);
            
        }
    }

    void UpdateCoinText () {
        DiamondLabel.text = SaveData.GetCurCoin ().ToString ();
    }

    // Use this for initialization
    void Start () {
        // The timer drives the coin count-up: each tick updates the label, and time-up writes the
        // exact saved value, covering the truncation in OnCoinTimeChange.
        CoinTimer = new CountdownTimer ();
        CoinTimer.OnTimeChange = OnCoinTimeChange;
        CoinTimer.OnTimeUp = UpdateCoinText;

        CoinScaleAnima.SetOnFinished (new EventDelegate.Callback (OnCoinScaleFinished));
        ScoreScaleAnima.SetOnFinished (new EventDelegate.Callback (OnScoreScaleFinished));

        // The power button is active only when the quality setting is enabled.
        if (QualityManager.IsQualityEnabled) {
            ObjectUtil2.SetActive (PowerBtn.gameObject, true);
        } else {
            ObjectUtil2.SetActive (PowerBtn.gameObject, false);
        }
    }


    void HideNearMiss () {
        for (int i = 0; i < NearAlpha.Length; i++) {
            // A finished tween is disabled, so only popups whose fade has ended are hidden and
            // ones still playing stay visible.
            if (!NearAlpha [i].enabled)
                ObjectUtil2.SetActive (NearAlpha [i].gameObject, false);
        }
    }

    public void UpdateCoin (int coin) {
        SaveData.SetCoin (coin);
        DiamondLabel.text = SaveData.GetCurCoin ().ToString ();
        // Checking enabled keeps a pulse already playing from restarting; OnCoinScaleFinished
        // reverses it afterwards.
        if (!CoinScaleAnima.enabled) {
            CoinScaleAnima.PlayForward ();
        }
    }

    public int GetHitCount () {
        return hitCount;
    }

    public void OnClickFireBtn () {
        // Clicks count only when the meter is full, meaning powerNum has reached the number of
        // meter items.
        if (powerNum >= PowerItemLists.Count) {
            Singleton<BallFireController>.Instance.FireBtnClick ();
            // A started big shot empties the meter; a refused click leaves it full and counts nothing.
            if (powerNum >= PowerItemLists.Count) return;
            SaveData.SetBurstTimes (1);
            Singleton<GameManager>.Instance.CheckShipState (ShipData.ShipCheckType.BurstTimes);
            FlurryEvents.BigShoot ();

        }
    }


    void OnCoinTimeChange (float elapsed) {

        // Lerps from the old to the new coin total by elapsed / CoinSlipMaxTime, clamped to 0..1
        // and truncated; for example, 100 to 150 with 0.5 of 1 second elapsed shows 125.
        int coin = (int)(Mathf.Lerp (StartCoinNum, TargetCoinNum, elapsed / CoinSlipMaxTime));
        DiamondLabel.text = coin.ToString ();
        if (!CoinScaleAnima.enabled) {
            CoinScaleAnima.PlayForward ();
        }
    }

    // Update is called once per frame
    void Update () {
        CoinTimer.TimerUpdate (Time.deltaTime);
    }

    public void BallHit (int hitValue) {
        // hitCount counts down the hit value still left in the sublevel, and the marker rises
        // HitAddYPos per hit point.
        hitCount -= hitValue;
        CurYpos += hitValue * HitAddYPos;
        UpdateHitText ();
        // Rings stop only on exact equality, so a hit that jumps past rewardHitCount does not
        // trigger it.
        if (hitCount == rewardHitCount) {
            Singleton<GameManager>.Instance.StopRings ();
        }
        // empty the hitcounter and show sublevel completed msg
        if (hitCount <= 0) {
            Singleton<PlayerController>.Instance.CurrentTank.SetFireLineEffect (false);
            Singleton<BallFireController>.Instance.ActivateFireBtn (false, true);
            Singleton<BallFireController>.Instance.StopInput ();
            Singleton<UIManager>.Instance.hudui.HidePowerSlider ();
            UpdatePointsFinishState ();
            // On the last gold stack of a non-reward sublevel, the clear waits 1.6 seconds. Invoke
            // finds the method by name, so renaming OnSubLevelClear breaks this delay.
            if (Singleton<GameManager>.Instance.Is_LastGoldStack && !Singleton<LevelPatternManager>.Instance.GetCurrentRewardLevel (-1)) {
                this.Invoke ("OnSubLevelClear", 1.6f);
            } else {
                OnSubLevelClear ();
            }
            Singleton<BallEffectManager>.Instance.HideBigShootEffect ();
            Singleton<PlayerController>.Instance.CurrentTank.TankAnimPower_Back ();
        }

    }

    void OnCoinScaleFinished () {
        // Turns each forward pulse into a ping-pong that returns to normal size; the reverse
        // finish also calls here but does nothing.
        if (CoinScaleAnima.Direction == TweenDirection.Forward)
            CoinScaleAnima.PlayReverse ();
    }

    public void GenerateNearMissObj (Vector3 position, int score) {
        Singleton<BallFireController>.Instance.AddBarCounter ();
        UpdateScoreText ();
        // The counter advances before use and wraps over the pooled popups. HideNearMiss hides
        // every popup whose fade has ended, so overlapping popups each hide when their own ends.
        NearMissCounter++;
        if (NearMissCounter >= NearAlpha.Length) {
            NearMissCounter = 0;
        }
        NearMissScoreLabel [NearMissCounter].text = "+" + score.ToString ();
        ObjectUtil2.SetActive (NearAlpha [NearMissCounter].gameObject, true);
        NearAlpha [NearMissCounter].SetOnFinished (new EventDelegate.Callback (HideNearMiss));
        NearAlpha [NearMissCounter].PlayFowardFromBeginning ();
        PosAnima [NearMissCounter].ResetToBeginning ();
        PosAnima [NearMissCounter].PlayForward ();
    }

    public void CreateDots () {
        int dotCount = Singleton<LevelPatternManager>.Instance.subLevelCount;
        // Only missing dots are cloned from Pointlist[0], so the list must hold at least one dot.
        // Names use the count before Add: with 3 dots and 5 sublevels the clones are Point3 and
        // Point4.
        int leftDots = dotCount - Pointlist.Count;
        if (leftDots > 0) {
            for (int i = 0; i < leftDots; i++) {
                GameObject newPoint = GameObject.Instantiate (Pointlist [0].gameObject) as GameObject;
                newPoint.name = string.Format ("Point{0}", Pointlist.Count);
                newPoint.transform.parent=gridPar.transform;
                newPoint.transform.localPosition = Vector3.zero;
                newPoint.transform.localEulerAngles = Vector3.zero;
                newPoint.transform.localScale = Vector3.one;

                Pointlist.Add (newPoint.GetComponent<LevelProgressController>());
            }
        }
        for (int i = 0; i < Pointlist.Count; i++) {
            // Extra dots from a longer earlier level are hidden, not destroyed, so they can be
            // reused.
            if (i < dotCount) {
                ObjectUtil2.SetActive (Pointlist [i].gameObject, true);
                if(Singleton<LevelPatternManager>.Instance.GetCurrentRewardLevel(i))
                {
                    Pointlist [i].SetInfo (i,true);
                }else{
                    Pointlist [i].SetInfo (i,false);
                }
            } else {
                ObjectUtil2.SetActive (Pointlist [i].gameObject, false);
            }
        }
        // With 5 sublevels the bar is 16 by 400. The grid sits at -320, one segment above the
        // bottom, and the start point and marker sit at -400, the bottom.
        ProgressSp.SetDimensions (16, LevelLength * dotCount);
        gridPar.cellHeight = LevelLength;
        gridPar.transform.localPosition=(-ProgressSp.height+LevelLength)*Vector3.up;
        gridPar.Reposition ();
        startPoint.transform.localPosition = (-ProgressSp.height) * Vector3.up;
        SelectPointTra.transform.localPosition = (-ProgressSp.height) * Vector3.up;
        UpdateScoreText ();
    }

    public void UpdatePower (int count) {
        // Clamps the count to the meter size. The pulse restarts only when the meter becomes full,
        // and is reset to scale 1 and stopped when it drops below full.
        if (count > PowerItemLists.Count)
            count = PowerItemLists.Count;
        powerNum = count;
        PowerLabel.text = count.ToString ();
        UpdatePowerObj ();
        if (count >= PowerItemLists.Count) {
            if (!IsCanFirePower) {
                IsCanFirePower = true;
                PowerAnima.ResetToBeginning ();
                PowerAnima.PlayForward ();
            }
        } else 
        {
            if (IsCanFirePower) {
                IsCanFirePower = false;
                PowerAnima.transform.localScale = Vector3.one;
                PowerAnima.enabled = false;
            }
        }
    }

    public void UpdateHitText () {
        // The marker sits at the bar's bottom plus CurYpos; for example, a height of 400 and
        // CurYpos 160 give -240.
        SelectPointTra.transform.localPosition = Vector3.up * (-ProgressSp.height + CurYpos);

    }

    public void UpdateScoreText () {
        scorelabel.text = Singleton<GameManager>.Instance.Score.ToString ();
        if (!ScoreScaleAnima.enabled) {
            ScoreScaleAnima.PlayForward ();
        }
    }

    void UpdatePointsFinishState () {
        for (int i = 0; i < Pointlist.Count; i++) {
            // Each dot gets the number of sublevels finished, which is the current pattern index
            // plus one.
            Pointlist [i].UpdateFinishState (Singleton<LevelPatternManager>.Instance.currentPatternNo + 1);
        }
    }

    public void SetHitCountValues () {
        hitCount = Singleton<LevelPatternManager>.Instance.GetAllHitValue ();
        // Spreads one segment over the sublevel's total hit value; for example, 40 hits give 2
        // units per hit. CurYpos starts at the segment's base, so pattern 2 starts at 160.
        HitAddYPos = (float)LevelLength / hitCount;
        CurYpos = LevelLength * Singleton<LevelPatternManager>.Instance.currentPatternNo;
        rewardHitCount = Singleton<LevelPatternManager>.Instance.GetCurrentRewardHitValue ();
        UpdateHitText ();
    }


    void OnScoreScaleFinished () {
        if (ScoreScaleAnima.Direction == TweenDirection.Forward)
            ScoreScaleAnima.PlayReverse ();
    }

    void RefreshPowerState () {
        // Unlike UpdatePower, this sets the pulse state outright on every call, since ShowUI needs
        // it synced whatever the old flag was.
        if (powerNum >= PowerItemLists.Count) {
            IsCanFirePower = true;
            PowerAnima.enabled = true;
        } else {
            IsCanFirePower = false;
            PowerAnima.ResetToBeginning ();
            PowerAnima.transform.localScale = Vector3.one;
            PowerAnima.enabled = false;
        }
        PowerLabel.text = powerNum.ToString ();
        UpdatePowerObj ();
    }

    void OnSubLevelClear () {
        Singleton<GameManager>.Instance.SubLevelClear ();
    }

    public void UpdateCoinWithTime (int coin, float duration) {
        // The start value is read before saving and the target after, so the count-up runs from
        // the old saved total to the new one.
        StartCoinNum = SaveData.GetCurCoin ();
        SaveData.SetCoin (coin);
        TargetCoinNum = SaveData.GetCurCoin ();
        CoinSlipMaxTime = duration;
        CoinTimer.SetTimerStart (CoinSlipMaxTime, true);
        if (!CoinScaleAnima.enabled) {
            CoinScaleAnima.PlayForward ();
        }
    }
}
