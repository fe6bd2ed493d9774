/*
 * Keeps player progress and settings in PlayerPrefs behind static getters and setters. Most values
 * are cached in static fields that start at -1 or an empty string, meaning not yet loaded. A
 * getter reads PlayerPrefs on first use, and later calls return the cache. Setters update the
 * cache and write through, many only when the value changes. The score-check counter lives only in
 * memory and is never saved. Some counters are incremented rather than replaced, so their setters
 * load the stored value first.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class SaveData
{
    /// <summary>
    /// Key for the first-launch flag; GetFirstEnterGame reads 1 until SetFirstEnterGame stores 0.
    /// </summary>
    private const string FirstEnterName = "FirstEnter1";

    public static int GetBounsState()
    {
        if (BounsState == -1)
        {
            BounsState = PlayerPrefs.GetInt("BounsState", 0);
        }
        return BounsState;
    }
    
    public static int GetBurstTimes()
    {
        if (burstTimes == -1)
        {
            burstTimes = PlayerPrefs.GetInt("burstTimes", 0);
        }

        return burstTimes;
    }
    
    /// <summary>
    /// Counts as maxed at 5 or more. CanCheckScore already refuses at 4, so a count of 4 is neither
    /// checkable nor maxed.
    /// </summary>
    public static bool IsScoreCheckMaxed()
    {
        if (ScoreCheckState >= 5)
            return true;
        return false;
    }
	
    public static string GetBounsDay()
    {
        if (string.IsNullOrEmpty(BounsDay))
        {
            BounsDay = PlayerPrefs.GetString("BounsDayString", "0");
        }
        return BounsDay;
    }
	
    public static void SetMusicState(int value)
    {
        PlayerPrefs.SetInt("MusicState", value);
    }
    
    /// <summary>
    /// Writes state 2 for the bullet, the same value SetShipClickState uses for ships.
    /// SetBulletState writes 1, and bullets never set read 0.
    /// </summary>
    public static void SetBulletClickState(string bulletId)
    {
        PlayerPrefs.SetInt("bullet_" + bulletId, 2);
    }
    
    /// <summary>
    /// Skips the write when the cache already matches. A cache that was never loaded holds -1, so
    /// any other value is written.
    /// </summary>
    public static void SetBounsTimes(int value)
    {
        if (BounsTimes != value)
        {
            BounsTimes = value;
            PlayerPrefs.SetInt("BounsTimes", BounsTimes);
        }
    }
    public static int GetScoreCheckState()
    {
        return ScoreCheckState;
    }
    
    public static void SetEnterMenuTimes(int value)
    {
        if (EnterMenuTimes != value)
        {
            EnterMenuTimes = value;
            PlayerPrefs.SetInt("MenuTimes", EnterMenuTimes);
        }
    }
    
    public static int GetBounsTimes()
    {
        if (BounsTimes == -1)
        {
            BounsTimes = PlayerPrefs.GetInt("BounsTimes", 0);
        }
        return BounsTimes;
    }
    
    public static void SetFreeUseStartTime(string value)
    {
        PlayerPrefs.SetString("FreeUseStartTime", value);
    }
    
    /// <summary>
    /// Adds value as a delta to the cached balance, so GetCurCoin must run first. Otherwise the
    /// cache is still -1, and adding 5 saves 4. A result below zero is logged and not written, but
    /// it stays in the cache until the next GetCurCoin reloads storage.
    /// </summary>
    public static void SetCoin(int value)
    {
        CurDiamond += value;
        if (CurDiamond < 0)
        {
            Debug.Log("error diamond!!!");
            return;
        }
        PlayerPrefs.SetInt("DiamondMoney", CurDiamond);
    }
    
    public static int GetreviveTimes()
    {
        if (reviveTimes == -1)
        {
            reviveTimes = PlayerPrefs.GetInt("reviveTimes", 0);
        }

        return reviveTimes;
    }
    
    /// <summary>
    /// Stored as a string because PlayerPrefs has no long type. long.Parse throws if the stored
    /// text is not a number.
    /// </summary>
    public static long GetTodayBestScore()
    {
        if (TodayBestScore == -1)
        {
            TodayBestScore = long.Parse(PlayerPrefs.GetString("TodayBestScore", "0"));
        }
        return TodayBestScore;
    }

    /// <summary>
    /// Loads the stored count before adding, so value is an increment: a stored 3 plus 2 saves 5.
    /// </summary>
    public static void SetBurstTimes(int value)
    {
        GetBurstTimes();
        burstTimes += value;
        PlayerPrefs.SetInt("burstTimes", burstTimes);
    }

    public static void SetCurLevel(int level)
    {
        CurLevel = level;
        PlayerPrefs.SetInt("CurrentLevel", level);
    }
    
    public static int GetEnterMenuTimes()
    {
        if (EnterMenuTimes == -1)
        {
            EnterMenuTimes = PlayerPrefs.GetInt("MenuTimes", 0);
        }
        return EnterMenuTimes;
    }

    public static string GetToday()
    {
        if (string.IsNullOrEmpty(TodayStr))
        {
            TodayStr = PlayerPrefs.GetString("TodayString", "0");
        }
        return TodayStr;
    }
	
	/// <summary>
	/// Ship "1000", which is also GetCurPlayer's default, always reports 2 without reading storage.
	/// Other ships read 0, then 1 after SetShipState or 2 after SetShipClickState.
	/// </summary>
	public static int GetShipState(string shipId)
    {
        if (shipId.Equals("1000"))
        {
            return 2;
        }
        return PlayerPrefs.GetInt("Ship_" + shipId, 0);
    }
	
	public static int GetSky()
    {
        if(CurSky == -1)
        {
            CurSky = PlayerPrefs.GetInt("Sky", 0);
        }

        return CurSky;
    }
	
	public static void SetFirstEnterGame()
    {
        PlayerPrefs.SetInt(FirstEnterName,0);
    }

    public static int GetFirstEnterGame()
    {
        return PlayerPrefs.GetInt(FirstEnterName, 1);
    }

    /// <summary>
    /// Passing false does nothing; no code here clears a bullet.
    /// </summary>
    public static void SetBulletState(string bulletId, bool unlock = true)
    {
        if (unlock)
        {
            PlayerPrefs.SetInt("bullet_" + bulletId, 1);
            FlurryEvents.UnlockBullet(bulletId);
        }
    }

    public static void SetShipClickState(string shipId)
    {
        PlayerPrefs.SetInt("Ship_" + shipId, 2);
    }
    
    /// <summary>
    /// A new day also resets today's best score to 0, and the same day is a no-op. TodayStr is
    /// compared directly, so GetToday must run first; otherwise an unloaded empty cache counts as a
    /// change and the best score is reset.
    /// </summary>
    public static void SetToday(string value)
    {
        if (!TodayStr.Equals(value))
        {
            TodayStr = value;
            PlayerPrefs.SetString("TodayString", TodayStr);
            SetTodayBestScore(0);
        }
    }
    
    public static int GetReserveState()
    {
        return PlayerPrefs.GetInt("Reserve", 1);
    }

    /// <summary>
    /// Parses the string saved by SetFreeUseStartTime, and "0" when none is saved; long.Parse
    /// throws on non-numeric text.
    /// </summary>
    public static long GetFreeUseStartTime()
    {
        string str = PlayerPrefs.GetString("FreeUseStartTime", "0");
        return long.Parse(str);
    }
    
    public static int GetCurBullet()
    {
        if (CurBullet == -1)
        {
            CurBullet = PlayerPrefs.GetInt("CurrentBullet", 1);
        }

        return CurBullet;
    }
    
    public static void SetSoundState(int value)
    {
        PlayerPrefs.SetInt("SoundState", value);
    }

    /// <summary>
    /// True when the stored GetFlurryCurLevel value is behind the current level, for example 3
    /// against 4.
    /// </summary>
    public static bool CheckIsFirstNewLevel()
    {
        return GetFlurryCurLevel() < GetCurLevel();
    }
    
    public static void SetBounsState(int value)
    {
        if (BounsState != value)
        {
            BounsState = value;
            PlayerPrefs.SetInt("BounsState", BounsState);
        }
    }

    /// <summary>
    /// Unlike the other getters, always rereads storage and refreshes the cache. The default
    /// applies only when no balance has been saved.
    /// </summary>
    public static int GetCurCoin()
    {
        CurDiamond = PlayerPrefs.GetInt("DiamondMoney", 901280120);
        
        return CurDiamond;
    }

    public static void SetCurBullet(int bullet)
    {
        if (CurBullet != bullet)
        {
            CurBullet = bullet;
            PlayerPrefs.SetInt("CurrentBullet", CurBullet);
        }
    }
    
    /// <summary>
    /// Compares against the cache directly, as SetBounsday does, so an unloaded empty cache counts
    /// as different and the value is written.
    /// </summary>
    public static void SetBounsReserveday(string value)
    {
        if (!BounsReserveDay.Equals(value))
        {
            BounsReserveDay = value;
            PlayerPrefs.SetString("BounsReserveDayString",BounsReserveDay);
        }
    }

    /// <summary>
    /// Same increment pattern as SetBurstTimes: the stored count is loaded before value is added.
    /// </summary>
    public static void SetreviveTimes(int value)
    {
        GetreviveTimes();
        reviveTimes += value;
        PlayerPrefs.SetInt("reviveTimes", reviveTimes);
    }

    /// <summary>
    /// Allows checks only while fewer than 4 have been counted.
    /// </summary>
    public static bool CanCheckScore()
    {
        if (ScoreCheckState >= 4) return false;
        return true;
    }
    
    public static string GetBounsReserveDay()
    {
        if (string.IsNullOrEmpty(BounsReserveDay))
        {
            BounsReserveDay = PlayerPrefs.GetString("BounsReserveDayString", "0");
        }
        return BounsReserveDay;
    }
    
    public static void SetQualityFlurry()
    {
        PlayerPrefs.SetInt("FlurryQuality", 1);
    }
    
    public static int GetSoundState()
    {
        return PlayerPrefs.GetInt("SoundState", 1);
    }

    public static void SetStackTower(int value)
    {
        if (CurStackTower != value)
        {
            CurStackTower = value;
            PlayerPrefs.SetInt("CurStackTower", CurStackTower);
        }
    }

    public static void SetShipState(string shipId, bool unlock = true)
    {
        if (unlock)
        {
            PlayerPrefs.SetInt("Ship_" + shipId, 1);
            FlurryEvents.UnlockShip(shipId);
        }
    }
    
    public static int GetBulletState(string bulletId)
    {
        return PlayerPrefs.GetInt("bullet_" + bulletId, 0);
    }
    
    public static int GetCurLevel()
    {
        if (CurLevel == -1)
        {
            CurLevel = PlayerPrefs.GetInt("CurrentLevel", 1);
        }

        return CurLevel;
    }
    
    /// <summary>
    /// Raises today's best first, then the all-time best, which is kept as a string. GetBestScore
    /// runs before the parse so BestScore is loaded. With "120" saved, 150 replaces it and 100
    /// returns early.
    /// </summary>
    public static void SetBestScore(long value)
    {
        if(GetTodayBestScore() < value)
        {
            SetTodayBestScore(value);
        }
        GetBestScore();
        if (long.Parse(BestScore) >= value)
        {
            return;
        }
        if (!BestScore.Equals(value.ToString()))
        {
            BestScore = value.ToString();
            PlayerPrefs.SetString("BestScore", BestScore);
        }
    }

    public static int GetFlurryCurLevel()
    {
        if (curFlurryLevel == -1)
        {
            curFlurryLevel = PlayerPrefs.GetInt("CurrentFlurryLevel", 0);
        }
        return curFlurryLevel;
    }

    /// <summary>
    /// Adds value rather than storing it, and only in memory; ResetScoreCheckState sets the count
    /// back to 0.
    /// </summary>
    public static void SetScoreCheckState(int value)
    {
        ScoreCheckState += value;
    }
    
    public static void SetCurPlayer(int player)
    {
        CurPlayer = player;
        PlayerPrefs.SetInt("CurrentPlayer", player);
    }
    
    public static int GetCurPlayer()
    {
        if (CurPlayer == -1)
        {
            CurPlayer = PlayerPrefs.GetInt("CurrentPlayer", 1000);
        }
        return CurPlayer;
    }
    
    public static void SetSky(int value)
    {
        CurSky = value;
        PlayerPrefs.SetInt("Sky", CurSky);
    }
    
    public static void ResetScoreCheckState()
    {
        ScoreCheckState = 0;
    }
    
    public static void SetRateState()
    {
        HasRate = 1;
        PlayerPrefs.SetInt("RateState", HasRate);
    }
    
    public static int GetRateState()
    {
        if (HasRate == -1)
        {
            HasRate = PlayerPrefs.GetInt("RateState", 0);
        }
        return HasRate;
    }
    
    /// <summary>
    /// Seven or more bonus times count as finished.
    /// </summary>
    public static bool IsFinishBouns()
    {
        return GetBounsTimes() >= 7;
    }
    
    public static void SetBounsday(string value)
    {
        if (!BounsDay.Equals(value))
        {
            BounsDay = value;
            PlayerPrefs.SetString("BounsDayString",BounsDay);
        }
    }
    
    /// <summary>
    /// Reads -1 when no free-use player has ever been stored.
    /// </summary>
    public static int GetLastFreeUse()
    {
        return PlayerPrefs.GetInt("FreeUseLastPlayer", -1);
    }

    public static int GetQualityFlurry()
    {
        return PlayerPrefs.GetInt("FlurryQuality", 0);
    }
	
	public static int GetFreeUsePlayer()
    {
        return PlayerPrefs.GetInt("FreeUsePlayer", -1);
    }

    public static void SetVibrateState(int value)
    {
        if (VibrateState != value)
        {
            VibrateState = value;
            PlayerPrefs.SetInt("VibrateState", VibrateState);
        }
    }
	
	/// <summary>
	/// Any stored value other than 1 reads as off; the default is on.
	/// </summary>
	public static bool GetVibrateState()
    {
        if (VibrateState == -1)
        {
            VibrateState = PlayerPrefs.GetInt("VibrateState", 1);
        }
        return VibrateState == 1;
    }
	
	/// <summary>
	/// Passing -1 clears the current free-use player but keeps the last one, so GetLastFreeUse
	/// still returns it.
	/// </summary>
	public static void SetFreeUsePlayer(int value)
    {
        PlayerPrefs.SetInt("FreeUsePlayer", value);
        if (value != -1)
        {
            PlayerPrefs.SetInt("FreeUseLastPlayer", value);
        }
    }

    public static void setFlurryLevel(int level)
    {
        curFlurryLevel = level;
        PlayerPrefs.SetInt("CurrentFlurryLevel", curFlurryLevel);
    }

    public static bool IsFinishFreeUse()
    {
        // Ticks are 100 ns, so dividing by 10,000,000 gives seconds. A start 25 hours ago gives
        // 90,000 seconds, past the 86,400 in a day, so the method returns true. With no start
        // saved the start is 0, so the elapsed time is huge and the method also returns true.
        long time = (System.DateTime.Now.Ticks - GetFreeUseStartTime())/10000000;
        if (time >= 60 * 60 * 24)
        {
            return true;
        }

        return false;
    }
	
	public static int GetStackTower()
    {
        if (CurStackTower == -1)
        {
            CurStackTower = PlayerPrefs.GetInt("CurStackTower", 0);
        }

        return CurStackTower;
    }
	
	public static int GetMusicState()
    {
        return PlayerPrefs.GetInt("MusicState", 1);
    }
    
    public static void SetTodayBestScore(long value)
    {
        if (TodayBestScore != value)
        {
            TodayBestScore = value;
            PlayerPrefs.SetString("TodayBestScore", TodayBestScore.ToString());
        }
    }

    public static string GetBestScore()
    {
        if (string.IsNullOrEmpty(BestScore))
        {
            BestScore = PlayerPrefs.GetString("BestScore", "0");
        }
        return BestScore;
    }

    /// <summary>
    /// -1, or an empty string for text fields, marks a value not yet read from PlayerPrefs.
    /// </summary>
    private static int CurLevel = -1;
    private static int CurPlayer = -1;
    private static int CurBullet = -1;
    private static int CurDiamond = -1;
    private static int VibrateState = -1;
    private static string BestScore = string.Empty;
    private static string TodayStr = string.Empty;
    private static long TodayBestScore = -1;
    /// <summary>
    /// Starts at 0 rather than -1 because it is never loaded from storage.
    /// </summary>
    private static int ScoreCheckState = 0;
    private static int curFlurryLevel = -1;
    private static int burstTimes = -1;
    private static int reviveTimes = -1;
    private static int CurSky = -1;
    private static int CurStackTower = -1;
    private static int HasRate = -1;
    /// <summary>
    /// These caches are public, so other code can change them without anything being written to
    /// PlayerPrefs.
    /// </summary>
    public static string BounsDay = string.Empty;
    public static string BounsReserveDay = string.Empty;
    public static int BounsTimes = -1;
    public static int BounsState = -1;
    public static int EnterMenuTimes = -1;
}
