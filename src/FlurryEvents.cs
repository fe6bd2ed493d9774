/*
 * Static helpers that each report one analytics event through Platform.FlurryLogEventMap, passing
 * an event group, a parameter key and a value. The groups come from the private constants, plus a
 * literal "VideoAds" group in EnterDeathUI. Numbers are never sent raw as values, except level and
 * day numbers. Levels are turned into 50-level range suffixes, and coins and scores into letter
 * grades from "E" up to "SSS". The shared DeadFlag silences the score and best-score reports while
 * it is true, so it must be set before those calls.
 */
using UnityEngine;

public class FlurryEvents
{
	//event
	private const string LevelPlayEvent="LevelPlay";
	private const string LevelEvent="Level";
	private const string ToolEvent="Tool";
	private const string StoreEvent="Store";
	private const string BounsEvent = "Bouns";
	/// <summary>
	/// Public, so callers can set it directly as well as through SetDeadFlag; it starts false, so
	/// scores are reported until it is set.
	/// </summary>
	public static bool DeadFlag=false;
	public static void ResultVideo_ClickNext(){
		Platform.FlurryLogEventMap(ToolEvent,"video_ship","ClickNext");
	}


	/// <summary>
	/// Upper bounds are inclusive and checked from lowest up, e.g. 500 gives "E", 750 gives "D" and
	/// 100001 gives "SSS"; zero and negatives fall into "E". Only ScoreLevel calls it.
	/// </summary>
	private static string CoinSegment(long addCoin){
		if(addCoin<=500) {
			return "E";} 
		else if(addCoin<=1000) {
			return "D";} 
		else if(addCoin<=5000) {
			return "C";} 
		else if(addCoin<=10000) {
			return "B";} 
		else if(addCoin<=20000) {
			return "A";} 
		else if(addCoin<=50000){
			return "S";} 
		else if(addCoin<=100000){
			return "SS";} 
		else {
			return "SSS";} 
	}


	public static void ClickRestartBtn(){
		Platform.FlurryLogEventMap(LevelEvent,"level_revive","restartClick");
	}
	public static void ClickContinueBackBtn(){
		Platform.FlurryLogEventMap(LevelEvent,"level_revive","BackClick");
	}

	//level log_first_play
	public static void LevelFirstPlay(int level){
		// The key gets the range suffix and the value the exact level, e.g. level 73 sends key
		// "level_FirstPlay51_100" with value "73".
		Platform.FlurryLogEventMap(LevelPlayEvent,"level_FirstPlay"+levelToSegment(level),level.ToString());
	}

	public static void UnlockBullet(string key){
		Platform.FlurryLogEventMap(StoreEvent,"bullet_unlock",key);
	}
	public static void ResultShip_ClickBuyShip(){
		Platform.FlurryLogEventMap(ToolEvent,"buy_ship","ClickBuyShip");
	}

	public static void ResultVideo_ClickVideo(){
		Platform.FlurryLogEventMap(ToolEvent,"video_ship","ClickVideoShip");
	}


	public static void BigShoot(){
		Platform.FlurryLogEventMap(ToolEvent,"BigShoot","times");
	}

	public static void CoinRemain(int remainCoin){
		Platform.FlurryLogEventMap(ToolEvent,"coin_remain",remainSection(remainCoin));
	}
	public static void ClickVideoBtn(){
		Platform.FlurryLogEventMap(LevelEvent,"level_revive","videoClick");
	}
	public static void videoAdsShow(){
		Platform.FlurryLogEventMap(ToolEvent,"ADS","videoAds");
	}


	public static void BounsReserve(int day){
		Platform.FlurryLogEventMap(BounsEvent,"Reserve",day.ToString());
	}


	/// <summary>
	/// Uses lower bounds than the score grades, e.g. 1500 remaining coins gives "B" and 100 gives
	/// "E".
	/// </summary>
	private static string remainSection(int remainCoin){
		if(remainCoin<=100){
			return "E";}
		else if(remainCoin<=500){
			return "D";}
		else if(remainCoin<=1000){
			return "C";}
		else if(remainCoin<=2000){
			return "B";}
		else if(remainCoin<=3000){
			return "A";}
		else if(remainCoin<=5000){
			return "S";}
		else if(remainCoin<=8000){
			return "SS";}
		else{
			return "SSS";}
	}


	//level  segment_level_win
	public static void LevelFirstWin(int level){
		Platform.FlurryLogEventMap(LevelPlayEvent,"level_FirstWin"+levelToSegment(level),level.ToString());
	}
	public static void UnlockShip(string key){
		Platform.FlurryLogEventMap(StoreEvent,"ship_unlock",key);
	}

	public static void ResultCoin_ClickVideo(){
		Platform.FlurryLogEventMap(ToolEvent,"video_Coin","ClickVideoCoin");
	}



	public static void BounsVideoClaim(int day){
		Platform.FlurryLogEventMap(BounsEvent,"VideoClaim",day.ToString());
	}


	public static void BounsClaim(int day){
		Platform.FlurryLogEventMap(BounsEvent,"Claim",day.ToString());
	}

	public static void LevelPlay(int level){
		Platform.FlurryLogEventMap(LevelPlayEvent,"level_play"+levelToSegment(level),level.ToString());
	}

	public static void InterAdsShow(){
		Platform.FlurryLogEventMap(ToolEvent,"ADS","InterAds");
	}

	public static void ResultShip_ClickNext(){
		Platform.FlurryLogEventMap(ToolEvent,"buy_ship","ClickNext");
	}
	/// <summary>
	/// Nothing is sent while DeadFlag is true; otherwise the score is graded by CoinSegment.
	/// </summary>
	public static void ScoreLevel(long score){
		if(!DeadFlag){
			Platform.FlurryLogEventMap(LevelEvent,"level_score",CoinSegment(score));
		}
	}

	/// <summary>
	/// Integer division floors positive levels to a multiple of 50, so 49 gives "1_50" but 50 gives
	/// "51_100", and 0 gives "1_50".
	/// </summary>
	private static string levelToSegment(int level){
		int a=level/50 * 50+1;
		int b=(level/50+1)*50;
		return string.Format("{0}_{1}", a, b);
	}

	/// <summary>
	/// Same thresholds as CoinSegment, so score and best-score reports share one grade scale.
	/// </summary>
	private static string segmentLevelScore(long score){
		if(score<=500){
			return "E";}
		else if(score<=1000){
			return "D";}
		else if(score<=5000){
			return "C";}
		else if(score<=10000){
			return "B";}
		else if(score<=20000){
			return "A";}
		else if(score<=50000){
			return "S";}
		else if(score<=100000){
			return "SS";}
		else{
			return "SSS";}
	}
	public static void QualityFlurry(string quality){
		Platform.FlurryLogEventMap(ToolEvent,"Quality",quality);
	}
	/// <summary>
	/// Always sends the "enterui" revive event first, then one "Filling" event whose value is "1"
	/// when toggle is true and "0" otherwise.
	/// </summary>
	public static void EnterDeathUI(bool toggle){
		Platform.FlurryLogEventMap(LevelEvent,"level_revive","enterui");
		if(toggle){
			Platform.FlurryLogEventMap("VideoAds","Filling","1");
		}
		else{
			Platform.FlurryLogEventMap("VideoAds","Filling","0");
		}
	}
	public static void SetDeadFlag(bool flag){
		DeadFlag = flag;
	}
	//level log_best_score
	public static void BestScoreLevel(long score){
		// Gated on DeadFlag in the same way as ScoreLevel.
		if(!DeadFlag){
			Platform.FlurryLogEventMap(LevelEvent,"level_bestscore",segmentLevelScore(score));
		}
	}
	public static void VideoReviveFinish(){
		Platform.FlurryLogEventMap(LevelEvent,"level_revive","videoReviveFinish");
	}
	public static void ExitGame(string selectedIndex,bool gotoInterAd,bool videoAdExit)
	{
		// gotoInterAd wins over videoAdExit, and selectedIndex is sent only when both are false.
		if(gotoInterAd){
			Platform.FlurryLogEventMap(ToolEvent,"exit_page","InterAdExit");
		}
		else if(videoAdExit){
			Platform.FlurryLogEventMap(ToolEvent,"exit_page","VideoAdExit");
		}
		else{
			Platform.FlurryLogEventMap(ToolEvent,"exit_page",selectedIndex);
		}
	}
}
