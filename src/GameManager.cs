/*
 * Runs the game's level flow, ship unlocks, score tips, notifications and ad pacing. Awake rolls
 * the day counter, applies saved progress to ship unlocks and logs quality once. Start reports ad
 * readiness and sets up the player. StartSubLevel arms canAcceptCall so that SubLevelClear acts
 * once per sub-level; LevelNext then either runs the clear animation and a delayed PlayStart2, or
 * moves to the next base. GamePlayed, InterstitialDisplayed and RewardedVideoDisplayed update the
 * counters and timestamps that CanShowInterstitial reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// Unscaled seconds that must pass after the last interstitial before the time rule in
    /// CanShowInterstitial can allow another.
    /// </summary>
    private const float DelayInSecondsBetweenInterstitialAds = 30;
    /// <summary>
    /// Number of games, counted by GamePlayed, that allows an interstitial however little time has
    /// passed.
    /// </summary>
    private const float MaxGamesBetweenInterstitialAds = 3;
    /// <summary>
    /// Seconds that must also pass after a rewarded video before the time rule can allow an
    /// interstitial.
    /// </summary>
    private const float BetweenRewardedVideoAndInterstitial = 5;
    
    /// <summary>
    /// Set true by StartSubLevel and DoneStartSubLevel and cleared by SubLevelClear, so repeated
    /// clear calls within one sub-level are ignored.
    /// </summary>
    private bool canAcceptCall = false;
    /// <summary>
    /// Public feature toggles; of these, Awake only changes Is_LastGoldStack and
    /// Is_TowerEffectShow, turning both off when quality is disabled.
    /// </summary>
    public bool Is_FeverMode = true;
    public bool Is_LastGoldStack = true;
    public bool Is_TowerEffectShow = true;
    public bool Is_ReduceObstacle = true;
    public bool Is_TNT = false;
    public bool Is_NearMiss = false;
    public bool Is_Progression = true;
    public bool Is_MovementFaster = true;

    /// <summary>
    /// Both start at zero, so right after launch the time rule passes only once Time.unscaledTime
    /// reaches 30 seconds.
    /// </summary>
    private float lastInterstitialTime;
    private float lastRewardedVideoTime;
    
    private int gamesPlayedSinceLastInterstitial =0;
    /// <summary>
    /// Set when an ad is requested and cleared by the matching Displayed method; OnApplicationQuit
    /// reports both, and regaining focus with IsShowInterstitial still set counts the interstitial
    /// as displayed.
    /// </summary>
    private bool IsShowInterstitial;
    private bool IsShowVideo;

    public long Score;


    protected override void Awake()
    {
        base.Awake();
        
        if (!QualityManager.IsQualityEnabled)
        {
            Is_LastGoldStack = false;
            Is_TowerEffectShow = false;
        }

        InitScoreTime();
        CheckFreeUse();
        EnterGameCheckShipState();

        // Sends the quality event only while the saved flag reads zero, then sets the flag.
        if (SaveData.GetQualityFlurry()==0)
        {
            SaveData.SetQualityFlurry();
            FlurryEvents.QualityFlurry(QualityManager.Quality.ToString());
        }
    }

    private void Start()
    {
        // Calls the ad-state listener with the current readiness before the player is initialized.
        Platform_Init();
        Singleton<PlayerController>.Instance.InitPlayer();
    }
    
    //-------------function-------------

    public void EnterGameCheckShipState()
    {
        CheckShipState(ShipData.ShipCheckType.Level);
        CheckShipState(ShipData.ShipCheckType.Score);
        CheckShipState(ShipData.ShipCheckType.ReviveTimes);
    } 


    /// <summary>
    /// Reads the saved progress value for checkType, then unlocks each still-locked ship (state 0)
    /// with that unlock type whose unlock number the value reaches. With a saved level of 5, a
    /// level ship needing 5 unlocks and one needing 6 stays locked. Any other check type leaves
    /// state at 0.
    /// </summary>
    public void CheckShipState(ShipData.ShipCheckType checkType)
    {
        int state=0;
        if (checkType==ShipData.ShipCheckType.Score)
        {
            // The best score is saved as a string; int.Parse throws if it is not a valid int.
            state = int.Parse(SaveData.GetBestScore());
        }
        else if(checkType==ShipData.ShipCheckType.BurstTimes)
        {
            state = SaveData.GetBurstTimes();
        }
        else if(checkType==ShipData.ShipCheckType.ReviveTimes)
        {
            state = SaveData.GetreviveTimes();
        }
        else if(checkType==ShipData.ShipCheckType.Level)
        {
            state = SaveData.GetCurLevel();
        }

        List<ShipData> shipList = ConfigData.GetShipDataList();
        for (int i=0;i<shipList.Count;i++)
        {
            if (SaveData.GetShipState(shipList[i].ID)==0 && shipList[i].m_UnlockType==(int)checkType)
            {
                if (state>=shipList[i].m_UnlockNum)
                {
                    SaveData.SetShipState(shipList[i].ID,true);
                }
            }
        }

    }

    /// <summary>
    /// Asks whether the whole level is done. If so, the tank plays its clear animation and the
    /// engine stops with false; otherwise the engine stops with true and the player moves to the
    /// next base.
    /// </summary>
    public void LevelNext()
    {
        bool levelClear = Singleton<LevelPatternManager>.Instance.CheckLevelClear();
        if (levelClear)
        {
            LevelClear();
            Singleton<StackTowerManager>.Instance.StopEngine(false);
        }
        else
        {
            Singleton<StackTowerManager>.Instance.StopEngine(true);
            ResetLevel();
        }
    }

    /// <summary>
    /// Freezes play and counts the game toward interstitial pacing. It then hides the current base
    /// and fades the music over half a second. After two seconds it swaps the HUD for the continue
    /// screen.
    /// </summary>
    public void LevelFail()
    {
        Singleton<RingManager>.Instance.StopRingsRotation();
        Singleton<BallFireController>.Instance.StopInput();
        Singleton<BallFireController>.Instance.StopAllBalls();
        Singleton<PlayerController>.Instance.Tank_back();
        GamePlayed();
        Singleton<BaseManager>.Instance.GetCurBase().PlayHideScene(false);
        Singleton<SoundManager>.Instance.StopBGM(0.5f);
        // Invoke finds the method by its name string, so renaming Fail_ToMenu without changing
        // this string stops the continue screen from appearing.
        Invoke("Fail_ToMenu",2);
    }

    /// <summary>
    /// currentPatternNo indexes BaseArray directly, so it must be inside the array's bounds; the
    /// list holds that base's TankPos first, then its StackPos.
    /// </summary>
    void ResetLevel()
    {
        int curIndex = Singleton<LevelPatternManager>.Instance.currentPatternNo;
        List<Vector3> positions = new List<Vector3>();
        positions.Add(Singleton<BaseManager>.Instance.BaseArray[curIndex].TankPos.position);
        positions.Add(Singleton<BaseManager>.Instance.BaseArray[curIndex].StackPos.position);

        Singleton<PlayerController>.Instance.AssignPosition(positions);
        Singleton<PlayerController>.Instance.CurrentTank.StopIdel();
        
        Singleton<BaseManager>.Instance.ResetNext();
    }


    /// <summary>
    /// Increments the saved level before rechecking level unlocks, so a ship needing the new level
    /// unlocks at once; the event then reports the level just won, the new value minus one.
    /// </summary>
    public void EnableLevelClearScreeen()
    {
        Singleton<UIManager>.Instance.uiresult.ShowUI();
        
        SaveData.SetCurLevel(SaveData.GetCurLevel() + 1);
        Singleton<GameManager>.Instance.CheckShipState(ShipData.ShipCheckType.Level);
        FlurryEvents.LevelFirstWin(SaveData.GetCurLevel()-1);
    }

    /// <summary>
    /// Acts only on the first call after a sub-level starts; while GetCurrentRewardLevel(-1) is
    /// true, the call is consumed but LevelNext does not run.
    /// </summary>
    public void SubLevelClear()
    {
        if (!canAcceptCall)
        {
            return;
        }
        canAcceptCall = false;

        if (!Singleton<LevelPatternManager>.Instance.GetCurrentRewardLevel(-1))
        {
            LevelNext();
        }
    }

    /// <summary>
    /// Builds the level, bases and HUD dots before StartSubLevel, which reads the current base's
    /// positions.
    /// </summary>
    public void StartNewLevel()
    {
        Singleton<LevelPatternManager>.Instance.CreateNewLevel();
        Singleton<BaseManager>.Instance.SetAllBase(true);
        Singleton<UIManager>.Instance.hudui.ShowUI();
        
        Singleton<UIManager>.Instance.hudui.CreateDots();
        Singleton<RingManager>.Instance.NextBorderSet();
        StartSubLevel();
    }
    
    /// <summary>
    /// A free-use value of -1 means no free ship is active; once the free period ends, it is
    /// cleared and the current player is reset.
    /// </summary>
    void CheckFreeUse()
    {
        int freeState = SaveData.GetFreeUsePlayer();
        if (freeState!=-1 && SaveData.IsFinishFreeUse())
        {
            SaveData.SetFreeUsePlayer(-1);
            ResetCurPlayer();
        }
    }
    
    /// <summary>
    /// Picks the last ship in config order whose saved state is above 1, or ID 1000 if none
    /// qualifies. If ships 1000 and 1003 both have state 2, 1003 becomes current. The ID must parse
    /// as an int.
    /// </summary>
    public void ResetCurPlayer()
    {
        List<ShipData> shipList = ConfigData.GetShipDataList();
        string maxId = "1000";
        
        for (int i=0;i<shipList.Count;i++)
        {
            if (SaveData.GetShipState(shipList[i].ID)>1)
            {
                maxId = shipList[i].ID;
            }
        } 
        
        SaveData.SetCurPlayer(int.Parse(maxId));
    }
    
    public void GameStart()
    {
        Singleton<CameraManager>.Instance.ChangeStartCamera();
        Singleton<UIManager>.Instance.uimenu.SetShowLevel(false);
        Singleton<UIManager>.Instance.uimenu.ShowUI();
    }

    /// <summary>
    /// Every addition is checked at once against the saved best scores.
    /// </summary>
    public void ScoreAdd(int score)
    {
        Score += score;
        SetBestScoreToday();
    }

    //-----------platform feature----------
    


    private void OnApplicationQuit()
    {
        FlurryEvents.ExitGame(UIManager.CurrentUIType.ToString(),IsShowInterstitial,IsShowVideo);
        SetNotification();
    }

    /// <summary>
    /// Losing focus schedules notifications. Regaining focus clears them, and records a pending
    /// interstitial as displayed. PlayerPrefs is saved on every focus change.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
        {
            SetNotification();
        }
        else
        {
            Platform.ClearNotification();
            if (IsShowInterstitial)
            {
                InterstitialDisplayed();
            }
        }
        UnityEngine.PlayerPrefs.Save();
    }



    private void Fail_ToMenu()
    {
        Singleton<UIManager>.Instance.hudui.CloseUI();
        Singleton<UIManager>.Instance.uicontinue.ShowUI();
    }

    //------------Advertisement---------------

    
   private bool CanShowInterstitial()
   {
       // Both gaps must hold. At unscaledTime 100, with the last interstitial at 65 and a video at
       // 97: 35 ≥ 30 but 3 < 5, so only the game count can allow the ad.
       bool timePR = Time.unscaledTime - lastInterstitialTime >= DelayInSecondsBetweenInterstitialAds && Time.unscaledTime - lastRewardedVideoTime >= BetweenRewardedVideoAndInterstitial;
       if (timePR)
       {
           return true;
       }

       // With 3 or more games since the last interstitial, the ad is allowed even if both time
       // gaps are short.
       bool gamesPR = gamesPlayedSinceLastInterstitial >= MaxGamesBetweenInterstitialAds;
       if (gamesPR)
       {
           return true;
       }
       return false;
   }

   /// <summary>
   /// Returns true only when pacing allows and the platform has an ad ready; the counters reset
   /// later, in InterstitialDisplayed.
   /// </summary>
   public bool ShowInterstitialAds()
   {
       if (CanShowInterstitial() && Platform.IsShowInterstitialAdsReady())
       {
           IsShowInterstitial = true;
           FlurryEvents.InterAdsShow();
           Platform.ShowAdsInterstitial();
           return true;
       }
       return false;
   }

   private bool IsNightTime()
   {
       // Uses the device's local clock; hours 19 through 23 count as night and early morning hours
       // do not.
       int hour = DateTime.Now.Hour;
       if (hour>=19)
       {
           return true;
       }
       return false;
   }

   /// <summary>
   /// New bullets add to the store tip only when quality is enabled.
   /// </summary>
   public bool IsHaveStoreTips()
   {
       if (QualityManager.IsQualityEnabled)
       {
           return IsHaveNewSkin() || IsHaveNewBullet();
       }
       else
       {
           return IsHaveNewSkin();
       }
   }
   
   /// <summary>
   /// Skips the ship in free use. Returns true for a ship in state 1 unless its unlock type is 1,
   /// or for a locked type-1 ship whose unlock number the saved coins reach.
   /// </summary>
   public bool IsHaveNewSkin()
   {
       List<ShipData> shipList = ConfigData.GetShipDataList();
       for (int i = 0; i < shipList.Count; i++)
       {
           if (SaveData.GetFreeUsePlayer() == int.Parse(shipList[i].ID))
           {
               continue;
           }
           if (SaveData.GetShipState(shipList[i].ID) == 1 &&
               shipList[i].m_UnlockType != 1)
           {
               return true;
           }

           if (SaveData.GetShipState(shipList[i].ID) == 0 &&
               shipList[i].m_UnlockType == 1)
           {
               if (SaveData.GetCurCoin() >= shipList[i].m_UnlockNum)
               {
                   return true;
               }
           }
       }

       return false;
   }

   /// <summary>
   /// True for the first type-1 bullet that is still locked (state 0) and whose unlock number the
   /// saved coin count reaches.
   /// </summary>
   public bool IsHaveNewBullet()
   {
       List<BulletData> bulletList = ConfigData.GetBulletDataList();
       for (int i = 0; i < bulletList.Count; i++)
       {
           if (bulletList[i].m_UnlockType == 1)
           {
               if (SaveData.GetCurCoin() >= bulletList[i].m_UnlockNum)
               {
                   if (SaveData.GetBulletState(bulletList[i].ID) == 0)
                   {
                       return true;
                   }
               }
           }
       }
       
       return false;
   }

   /// <summary>
   /// Does nothing when the ad is not ready; otherwise flags the video so RewardedVideoDisplayed
   /// can clear it.
   /// </summary>
   public void ShowRewardVideo()
   {
       if (Platform.Instance.IsUnityAdsReady)
       {
           IsShowVideo = true;
           FlurryEvents.videoAdsShow();
           Platform.Instance.ShowUnityAds();
       }
   }

   /// <summary>
   /// Resets both pacing counters, so the next interstitial needs 30 more seconds or 3 more games.
   /// </summary>
   public void InterstitialDisplayed()
   {
       IsShowInterstitial = false;
       gamesPlayedSinceLastInterstitial = 0;
       lastInterstitialTime = Time.unscaledTime;
   }

   /// <summary>
   /// Records the time that starts the 5-second gap before an interstitial, whether or not a reward
   /// was given.
   /// </summary>
   public void RewardedVideoDisplayed(bool rewarded)
   {
       IsShowVideo = false;
       lastRewardedVideoTime = Time.unscaledTime;
   }
   public void GamePlayed()
   {
       gamesPlayedSinceLastInterstitial++;
   }

    /// <summary>
    /// The rest of the clear runs in OnLevelClearAnimaDone once the tank's animation calls it.
    /// </summary>
    public void LevelClear()
   {
       Singleton<PlayerController>.Instance.CurrentTank.SetFireLineEffect(false);
       Singleton<PlayerController>.Instance.CurrentTank.ChangeAnimaState(true,OnLevelClearAnimaDone);
   }
    
   /// <summary>
   /// Releases the camera, shows the trails, hides the current base and counts the game; after 2.3
   /// seconds PlayStart2 launches the tank.
   /// </summary>
   private void OnLevelClearAnimaDone()
   {
       Singleton<CameraManager>.Instance.LoseTarget();
       Singleton<CameraManager>.Instance.ChangeMoveCamera();
       Singleton<PlayerController>.Instance.CurrentTank.ShowTrailing();
       Singleton<PlayerController>.Instance.CurrentTank.ShowTrailingLiget(1.5f);
       
       int curIndex = Singleton<LevelPatternManager>.Instance.currentPatternNo;
       Singleton<BaseManager>.Instance.BaseArray[curIndex].PlayHideScene(true);
       
       
       GamePlayed();
       // Invoked by name, so PlayStart2 must keep this exact name.
       Invoke("PlayStart2",2.3f);
   }

   /// <summary>
   /// Releases the camera and starts the launch after half a second, then logs a first-play or
   /// repeat-play event for the current level.
   /// </summary>
   public void PlayStartFromMenu()
   {
       Singleton<CameraManager>.Instance.LoseTarget();
       Invoke("PlayStart",0.5f);
       Singleton<PlayerController>.Instance.CurrentTank.ShowTrailingLiget(0f);
       CheckFlurryLevelPlay();
   }

   public void PlayStartFromWormhold()
   {
       Singleton<CameraManager>.Instance.LoseTarget();
       Invoke("PlayStart",0.5f);
       Singleton<PlayerController>.Instance.CurrentTank.ShowTrailingLiget(0f);
       CheckFlurryLevelPlay();
   }

   /// <summary>
   /// Differs from PlayStart2 only in calling FireMove instead of Fire1Move; both start the trails
   /// with zero time.
   /// </summary>
   private void PlayStart()
   {
       float time = 0f;
       Singleton<PlayerController>.Instance.FireMove();
       Singleton<PlayerController>.Instance.CurrentTank.ShowTrailingFire(time);
       Singleton<BallEffectManager>.Instance.PlayTrailing(time);
   }

   private void PlayStart2()
   {
       float time = 0f;
       Singleton<PlayerController>.Instance.Fire1Move();
       Singleton<PlayerController>.Instance.CurrentTank.ShowTrailingFire(time);
       Singleton<BallEffectManager>.Instance.PlayTrailing(time);
   }
   
   /// <summary>
   /// Puts the tower at the current base's stack position and the rings 0.06 units below it; on
   /// pattern 0 it also places the tank at base 0 and sets the camera.
   /// </summary>
   public void StartSubLevel()
   {
       Singleton<StackTowerManager>.Instance.defaultPos = Singleton<BaseManager>.Instance.GetCurBase().StackPos.position;
       Singleton<RingManager>.Instance.transform.position = Singleton<BaseManager>.Instance.GetCurBase().StackPos.position - Vector3.up * 0.06f;

       if (Singleton<LevelPatternManager>.Instance.currentPatternNo == 0)
       {
           List<Vector3> positions = new List<Vector3>();
           positions.Add(Singleton<BaseManager>.Instance.BaseArray[0].TankPos.position);
           Singleton<PlayerController>.Instance.AssignPosition(positions);
           
           Singleton<CameraManager>.Instance.SetPosDir();
       }
           
       Singleton<StackTowerManager>.Instance.AssignTower();
       Singleton<BallFireController>.Instance.Reset();


       // From here, one SubLevelClear call is accepted.
       canAcceptCall = true;
       Singleton<RingManager>.Instance.GenerateRings();


       Singleton<UIManager>.Instance.hudui.SetHitCountValues();

       // The tower's number comes from the current pattern's hit value.
       Singleton<StackTowerManager>.Instance.AssignTowerNum(Singleton<LevelPatternManager>.Instance.GetCurrentHitValue());
       Singleton<BaseManager>.Instance.ResetNext();

       // A reward level shows the bonus tip; SubLevelClear does not advance while it holds.
       if (Singleton<LevelPatternManager>.Instance.GetCurrentRewardLevel(-1))
       {
           Singleton<UIManager>.Instance.uitips.PlayBounsTime();
       }
       
   }

    /// <summary>
    /// Runs 1.5 seconds after ContinueGame: re-arms SubLevelClear, restarts ring rotation, balls
    /// and input, and shows the HUD and power slider.
    /// </summary>
    private void DoneStartSubLevel()
    {
        canAcceptCall = true;
        Singleton<RingManager>.Instance.UnpauseRingsRotation();
        Singleton<BallFireController>.Instance.GenerateBalls_Continue();
        Singleton<BallFireController>.Instance.StartInput();
        Singleton<UIManager>.Instance.hudui.ShowUI();
        Singleton<UIManager>.Instance.hudui.ShowPowerSlider();
    }
    
    public void ContinueGame()
    {
        Singleton<PlayerController>.Instance.Tank_show();
        Singleton<BaseManager>.Instance.GetCurBase().PlayShowScene();
        Singleton<SoundManager>.Instance.PlayGameMusic();
        Invoke("DoneStartSubLevel",1.5f);
    }


    public void ResetScore()
    {
        Score = 0;
    }

    public void InitScoreTime()
    {
        // Whole days in the local DateTime's ticks, so the value changes at local midnight.
        long today = new TimeSpan(DateTime.Now.Ticks).Days;
        
        if (!SaveData.GetToday().Equals(today.ToString()))
        {                                                       // change day
            // A saved day of "0" counts as no previous day, so no coin report is sent for it.
            if (!SaveData.GetToday().Equals("0"))
            {
                FlurryEvents.CoinRemain(SaveData.GetCurCoin()); //UPDATE DAY, SHOW CURRENT COIN
            }
            SaveData.SetToday(today.ToString());
        }
    }
    
    void Platform_Init()
    {
        if (Platform.Instance.OnUnityAdsStateChange != null)
        {
            Platform.Instance.OnUnityAdsStateChange(Platform.Instance.IsUnityAdsReady);
        }
    }

   /// <summary>
   /// On the first play of a new level, the saved level marker is updated and a first-play event is
   /// sent; otherwise a normal play event is sent.
   /// </summary>
   public void CheckFlurryLevelPlay()
   {
       if (SaveData.CheckIsFirstNewLevel())
       {
           SaveData.setFlurryLevel(SaveData.GetCurLevel());
           FlurryEvents.LevelFirstPlay(SaveData.GetCurLevel());
       }
       else
       {
           FlurryEvents.LevelPlay(SaveData.GetCurLevel());
       }

   }

   /// <summary>
   /// Returns early when checking is off or the saved best is 0. Beating the all-time best shows
   /// tip 0 once, tracked by the 4 bit. Otherwise, beating a nonzero today best shows tip 1 once,
   /// tracked by the 2 bit. With best 500, today 300 and score 400, tip 1 shows.
   /// </summary>
   void SetBestScoreToday()
   {                                        // score compare
      if (!SaveData.CanCheckScore())
      {
         return;
      }

      if (long.Parse(SaveData.GetBestScore())==0)
      {
         return;
      }

      if (Score > long.Parse(SaveData.GetBestScore()))
      {
        if ((SaveData.GetScoreCheckState() & 4) == 0)
        {
            Singleton<UIManager>.Instance.hudui.ShowBestTips(0,Score);
            SaveData.SetScoreCheckState(4);
        }
      }else if (Score > SaveData.GetTodayBestScore()
                    && SaveData.GetTodayBestScore() != 0)
      {
          if ((SaveData.GetScoreCheckState() & 2) == 0)
          {
              Singleton<UIManager>.Instance.hudui.ShowBestTips(1,Score);
              SaveData.SetScoreCheckState(2);
          }
      }
   }

   /// <summary>
   /// Replaces pending notifications with alarm 0. While the bonus is unfinished it also adds alarm
   /// 1 for bonus state 0 or 3, or alarm 2 for state 1 or 2. dayPassed is 0 to 9, since the int
   /// Random.Range excludes its upper bound.
   /// </summary>
   public void SetNotification() //set notification state
   {
       if (!Platform.IsNotificationOn())
       {
           return;
       }
       
       int dayPassed = UnityEngine.Random.Range(0, 10);
       bool isNight = IsNightTime();

       Platform.ClearNotification();
       Platform.SetNotificationAlarm(isNight, 0, dayPassed);
            
       if (!SaveData.IsFinishBouns())
       {
           if (SaveData.GetBounsState() == 0 || SaveData.GetBounsState() == 3)
           {
               Platform.SetNotificationAlarm(isNight, 1, dayPassed);
           }
           else if (SaveData.GetBounsState() == 1 || SaveData.GetBounsState() == 2)
           {
               Platform.SetNotificationAlarm(isNight, 2, dayPassed);
           }
       }
   }


   public void StopRings()
   {
       Singleton<RingManager>.Instance.StopRingsRotation();
       Singleton<RingManager>.Instance.GoDown();
   }

   public void QuitGame()
   {
       Application.Quit();
   }
}
