/*
 * Checks the rules, branches and error paths behind jobs 2 to 10 through the same host and
 * Kit2to10 helpers: gift days, the game-over countdown and restart, best scores, stage bands, ship
 * unlocks, trials and the shop. Date-bound cases run inside Kit2to10.OnOneDay, so a midnight
 * during a run replays the case with the new day. Some cases depend on a layout chosen from the
 * level and the clock's second; these loop over levels and skip runs that did not reach the wanted
 * case.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The rules, branches and error paths jobs 2–10 rest on, played through the host.
public class Rules2to10Tests
{
    [Fact]
    public void Gift_SecondGiftPays1000_GetNowByVideoPaysAtOnce_SevenGiftsHideTheButton()
    {
        // Yesterday's day number makes the gift reserved then claimable now.
        string yesterday = (Kit2to10.Today - 1).ToString();
        using (var host = Kit2to10.Fresh("{'ints':{'MenuTimes':1,'BounsState':1,'BounsTimes':1,'DiamondMoney':100},"
            + $"'strings':{{'BounsDayString':'{yesterday}','BounsReserveDayString':'{yesterday}'}}}}"))
        {
            var s = host.Screens("wait 4; tap MainMenuUI/PopBounsObj/ClaimBtn OnClickClaimBtn");
            // The second gift, with BounsTimes going from 1 to 2, pays 1000, so 100 becomes 1100.
            Assert.Contains("CoinRewardLabel = 1000", s[0]);
            Assert.Contains("coins: 1100", s[1]);
            Assert.Equal(2, Kit2to10.PrefInt(host, "BounsTimes"));
        }
        // Reserved today means the claim is not yet due, so the pop is opened by hand and paid
        // early by video; the lambda returns the screens and the saved state.
        var (screens, state) = Kit2to10.OnOneDay(today =>
        {
            using var host = Kit2to10.Fresh("{'ints':{'MenuTimes':1,'BounsState':1,'DiamondMoney':100},"
                + $"'strings':{{'BounsDayString':'{today}','BounsReserveDayString':'{today}'}}}}");
            // s[1] opens the pop, s[2] taps Get Now and s[3] follows the video.
            return (host.Screens("wait 4; tap MainMenuUI OnClickBounsPopBtn; tap MainMenuUI/PopBounsObj/GetNowBtn OnClickGetNowBtn; wait 0.1"),
                Kit2to10.PrefInt(host, "BounsState"));
        });
        Assert.DoesNotContain("PopBounsObj", screens[0]);   // reserved today: no pop and no red dot
        Assert.DoesNotContain("BounsTips", screens[0]);
        Assert.Contains("event: video", screens[2]);
        // Get Now pays 500 at once, giving 600, and saves state 3.
        Assert.Contains("coins: 600", screens[3]);
        Assert.Equal(3, state);
        using (var host = Kit2to10.Fresh("{'ints':{'MenuTimes':1,'BounsTimes':7}}"))
        {
            string menu = host.Play("wait 4");
            Assert.DoesNotContain("MainMenuUI/BounsObj", menu);
            Assert.DoesNotContain("PopBounsObj", menu);
        }
    }

    [Fact]
    public void GameOverCountdown_RestartOnlyInTheLastTwoSeconds_ContinueGoneAtZero()
    {
        using var host = Kit2to10.Fresh("{'ints':{'CurrentLevel':3}}");
        // Four rounds of fire lose level 3; sixteen half-second waits then follow the countdown
        // for 8 s.
        var s = host.Screens(Kit2to10.ToGame + "; " + Kit2to10.Times(4, "hold 1; wait 0.5") + "; " + Kit2to10.Times(16, "wait 0.5"));
        // Countdown screens are the game-over screens that carry a fill value.
        var counting = s.Where(b => b.Contains("ui: FailureUI") && b.Contains(" fill=")).ToArray();
        Assert.NotEmpty(counting);
        foreach (var b in counting)
        {
            double fill = double.Parse(Regex.Match(b, @"fill=([\d.]+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
            Assert.Contains("object: GameOverUI/ContinueObj", b);
            // A fill near 0.4 is left unchecked so screen timing cannot fail the test; above it
            // only Continue shows, and below it Restart shows as well.
            if (fill > 0.41) Assert.DoesNotContain("RestartObj", b);
            if (fill < 0.39) Assert.Contains("object: GameOverUI/RestartObj", b);
        }
        Assert.Contains(counting, b => !b.Contains("RestartObj"));
        Assert.Contains(counting, b => b.Contains("RestartObj"));
        // s[^2] is the last wait, after the countdown, because the final block follows the script.
        Assert.Contains("object: GameOverUI/RestartObj", s[^2]);
        Assert.DoesNotContain("ContinueObj", s[^2]);
    }

    [Fact]
    public void GameOverWithoutVideo_RestartAtOnce_RestartRebuildsLevel_BackSavesBest()
    {
        // some hits first, so a score is lost
        string play = Kit2to10.ToGame + "; hold 2 clear; ";
        // A BestScore of 1 is below any run that scores, so the saved best must become the score
        // that was lost.
        using (var host = Kit2to10.Fresh("{'ints':{'CurrentLevel':3},'strings':{'BestScore':'1'}}"))
        {
            // With the video unready, the game-over screen offers Restart at once with no
            // Continue, and logs the fill event.
            var s = host.Screens(play + Kit2to10.Times(3, "hold 1; wait 2.5; tap GameOverUI/RestartObj OnClickRestartBtn; wait 1.5"), "--video", "unready");
            int over = Kit2to10.First(s, b => b.Contains("ui: FailureUI"));
            Assert.Contains("event: analytics VideoAds Filling 0", s[over]);
            Assert.Contains("object: GameOverUI/RestartObj", s[over]);
            Assert.DoesNotContain("ContinueObj", s[over]);
            // The first Restart tap without an error is the one on the game-over screen; the next
            // block is the rebuilt level.
            int restart = Kit2to10.First(s, b => b.StartsWith("tap GameOverUI/RestartObj") && !b.Contains("error:"));
            long lost = Kit2to10.Num(s[restart], "label: GameOverUI/ScoreLabel = ");
            string rebuilt = s[restart + 1];
            Assert.Contains("ui: GameUI", rebuilt);
            Assert.Contains("score: 0\n", rebuilt);
            Assert.Contains("stage: 1/2", rebuilt);
            Assert.Contains($"shots: 0/{Kit2to10.Num(rebuilt, "tower: ")}", rebuilt);
            // Math.Max keeps the best at 1 when the lost score was 0.
            Assert.Contains($"best: {Math.Max(lost, 1)}\n", rebuilt);
        }
        using (var host = Kit2to10.Fresh("{'ints':{'CurrentLevel':3},'strings':{'BestScore':'1'}}"))
        {
            var s = host.Screens(play + Kit2to10.Times(3, "hold 1; wait 2.5; tap GameOverUI/BackBtn OnClickBackBtn; wait 2"), "--video", "unready");
            int back = Kit2to10.First(s, b => b.StartsWith("tap GameOverUI/BackBtn") && !b.Contains("error:"));
            long score = Kit2to10.Num(s[back], "label: GameOverUI/ScoreLabel = ");
            // The hold scored, so the best rises from 1 to this score.
            Assert.True(score > 1, s[back]);
            Assert.Contains("panel: MainMenuUI", s[back + 1]);
            Assert.Contains($"best: {score}\n", s[back + 1]);
        }
    }

    [Fact]
    public void GameOverBack_AfterAScorelessRun_KeepsTodaysBest()
    {
        // only a run whose first ball hits a border scores nothing; the layout (level + clock second) decides,
        // so try levels far apart (about 4 in 10 do it), at most 14
        for (int level = 3; level < 200; level += 14)
        {
            var (s, todayBest) = Kit2to10.OnOneDay(today =>
            {
                // A today's best of 800 for today and a best of 1000: a loss with no score must
                // leave both unchanged.
                using var host = Kit2to10.Fresh("{'ints':{'CurrentLevel':" + level + "},'strings':{'TodayString':'" + today + "','TodayBestScore':'800','BestScore':'1000'}}");
                return (host.Screens(Kit2to10.ToGame + "; hold 0.3; wait 3; tap GameOverUI/BackBtn OnClickBackBtn; wait 2", "--video", "unready"),
                    Kit2to10.PrefString(host, "TodayBestScore"));
            });
            // s[5] is the Back tap; runs that scored, or where the tap came before the game-over
            // screen, are skipped.
            if (!s[5].Contains("label: GameOverUI/ScoreLabel = 0\n") || s[5].Contains("error:")) continue;
            Assert.Contains("best: 1000\n", s[6]);
            Assert.Equal("800", todayBest);
            return;
        }
        // Reached only when no level gave a loss with no score.
        Assert.Fail("no run failed before scoring");
    }

    [Fact]
    public void ResultBack_MenuKeepsLevelAndScore_SavesBest_NextLevelsPowerButtonCountsOnlyRealBigShots()
    {
        // full power (level 1's second stage) carries on; level 2's power button shows while its tower comes in,
        // before firing starts: tapped then and on until the big shot goes
        using var host = Kit2to10.Fresh("{'ints':{'RateState':1}}");
        // s[7] is the result and s[9] the menu after Back; then Play, followed by twenty power
        // taps a quarter second apart.
        var s = host.Screens(Kit2to10.ToGame + "; hold 6 clear; wait 7; hold 1; hold 10 clear; wait 6; tap ResultPanel/BackBtn OnclickBackBtn; wait 2; "
            + "tap MainMenuUI/PlayBtn PlayBtn; " + Kit2to10.Times(20, "wait 0.25; tap GameHud/PowerBtn OnClickFireBtn") + "; wait 3");
        long score = Kit2to10.Num(s[7], "score: ");
        Assert.True(score >= 300, s[7]);   // past the score ship's 300
        Assert.Contains("NextlevelLabel = SPACE 2", s[9]);
        Assert.Contains("BestLabel = " + score, s[9]);
        Assert.Contains($"best: {score}\n", s[9]);
        Assert.Contains("event: analytics Store ship_unlock 1003", s[9]);
        // The first power tap that shows an empty bar is the big shot.
        int shot = Kit2to10.First(s, b => b.StartsWith("tap GameHud/PowerBtn") && b.Contains("PowerLabel = 0"));
        Assert.Contains("levelnamelabel = SPACE 2", s[shot]);
        Assert.Contains($"scorelabel = {score}\n", s[shot]);   // the run goes on
        // Twenty taps count only one big shot, so burstTimes becomes 1.
        Assert.Single(s, b => b.Contains("event: analytics Tool BigShoot times"));
        Assert.Equal(1, Kit2to10.PrefInt(host, "burstTimes"));
    }

    [Fact]
    public void LevelsGetStagesByBand_BonusLevelsAddARewardStage_ShotBudgetIsTheStageHits()
    {
        // level, stages, bonus: 2 up to 5, 3 up to 20, 4 up to 40, then 5; bonus on 2,4,6 | 9,12..21 | 25,29..49 | 54,59..99 | 105,111..
        var cases = new (int level, int stages, bool bonus)[]
            { (5, 2, false), (6, 4, true), (7, 3, false), (9, 4, true), (20, 3, false), (22, 4, false), (25, 5, true), (41, 6, true), (54, 6, true), (105, 6, true) };
        // Runs the cases in parallel with one host each; AsOrdered keeps the results in case
        // order, so screens[i] matches cases[i].
        var screens = cases.AsParallel().AsOrdered().Select(c =>
        {
            using var host = Kit2to10.Fresh($"{{'ints':{{'CurrentLevel':{c.level}}}}}");
            // The first game screen.
            return host.Screens(Kit2to10.ToGame)[2];
        }).ToArray();
        for (int i = 0; i < cases.Length; i++)
        {
            var (level, stages, bonus) = cases[i];
            string s = screens[i];
            Assert.True(s.Contains($"stage: 1/{stages}\n"), $"level {level}:\n{s}");
            // On a bonus level the last progress dot is the _F sprite, otherwise the plain sprite
            // that ends its line; for (6, 4, true) that is Point3 with _F.
            string lastDot = $"gridPar/Point{stages - 1}/PointSp = Level_Progress_Point" + (bonus ? "_F" : "\n");
            Assert.True(s.Contains(lastDot), $"level {level}: {lastDot}\n{s}");
            Assert.Contains($"shots: 0/{Kit2to10.Num(s, "tower: ")}\n", s);
        }
    }

    [Fact]
    public void ShipUnlocksByType_OnEntryAtTheThresholds_CoinShipsNever()
    {
        // Each count is one short: level 4 of 5, 4 of 5 continues, 9 of 10 big shots and a best of
        // 299 of 300, with plenty of coins.
        using (var host = Kit2to10.Fresh("{'ints':{'CurrentLevel':4,'reviveTimes':4,'burstTimes':9,'DiamondMoney':100000},'strings':{'BestScore':'299'}}"))
            Assert.DoesNotContain("ship_unlock", host.Play("wait 3"));   // one short of each threshold
        using (var host = Kit2to10.Fresh("{'ints':{'CurrentLevel':5,'reviveTimes':5,'DiamondMoney':100000},'strings':{'BestScore':'1600'}}"))
        {
            string menu = host.Play("wait 3");   // a best of 1600 is past both coin ships' prices
            // Ships at their thresholds unlock on entering the menu; the rest stay locked,
            // including the coin ships even with 100000 coins.
            foreach (var id in new[] { "1002", "1003", "1006" }) Assert.Contains("event: analytics Store ship_unlock " + id, menu);
            foreach (var id in new[] { "1001", "1004", "1005", "1007" }) Assert.DoesNotContain("ship_unlock " + id, menu);
        }
    }

    [Fact]
    public void ResultShipTrial_BuyOpensShopCountingDown_TrialEndsAfter24Hours()
    {
        using var host = Kit2to10.Fresh("{'ints':{'DiamondMoney':100,'RateState':1}}");
        // s[33] is the result, s[35] follows the ship video, s[37] is the shop opened by Buy,
        // s[38] one second later and s[40] back on the result.
        var s = host.Screens(Kit2to10.ToGame + "; " + Kit2to10.Times(30, "hold 1 clear") + "; wait 6; tap ResultPanel/ShipOfferObj/ShipVideoBtn OnClickShipVideoBtn; "
            + "wait 0.1; tap ResultPanel/ShipOfferObj/ShipBuyBtn OnClickBuyShipBtn; wait 1; wait 1; tap ShipSelectPanel/CloseBtn OnclickCloseBtn; wait 1");
        Assert.Contains("tank: Ship02", s[35]);
        Assert.Contains("NameLabel = Arrow", s[37]);
        Assert.Matches("FreeUseLabel = FREE TO PLAY IN (24:00|23:59)", s[37]);   // by the wall clock's second
        Assert.DoesNotContain("BuyBtn", s[37]);
        Assert.Contains("FreeUseLabel = FREE TO PLAY IN 23:59", s[38]);
        Assert.Contains("NextlevelLabel = SPACE 2", s[40]);
        Assert.Contains("tank: Ship02", s[40]);

        // Backdates the trial start so that 10 min 59 s remain; the label shows hours and minutes,
        // so it reads 00:10.
        var started = TimeSpan.FromHours(24) - TimeSpan.FromSeconds(659);   // 10 min 59 s left
        // FreeUseStartTime holds local DateTime ticks as a string.
        Kit2to10.SetPrefString(host, "FreeUseStartTime", (DateTime.Now - started).Ticks.ToString());
        s = host.Screens("wait 3; tap MainMenuUI OnClickPlayerBtn; wait 1");
        Assert.Contains("tank: Ship02", s[0]);
        Assert.Contains("FreeUseLabel = FREE TO PLAY IN 00:10", s[2]);

        // Started 24 h 30 s ago, the trial has run out, so the next entry restores Ship01 and
        // clears the trial ship.
        Kit2to10.SetPrefString(host, "FreeUseStartTime", (DateTime.Now - TimeSpan.FromHours(24) - TimeSpan.FromSeconds(30)).Ticks.ToString());
        Assert.Contains("tank: Ship01", host.Play("wait 3"));
        Assert.Equal(-1, Kit2to10.PrefInt(host, "FreeUsePlayer"));
        Assert.Equal(1000, Kit2to10.PrefInt(host, "CurrentPlayer"));
    }

    [Fact]
    public void Shop_TooFewCoinsBuysNothing_LockedShipsShowProgressByType_BrowsingDoesNotEquip()
    {
        // 499 coins is one short of the 500 ship, and the other counts sit below each threshold so
        // that progress shows.
        using var host = Kit2to10.Fresh("{'ints':{'DiamondMoney':499,'CurrentLevel':7,'burstTimes':3,'reviveTimes':2},'strings':{'BestScore':'120'}}");
        var s = host.Screens("wait 3; tap MainMenuUI OnClickPlayerBtn; wait 1; tap Player01 OnClickItem; tap ShipSelectPanel OnClickSelect; tap Player03 OnClickItem; "
            + "tap Player05 OnClickItem; tap Player06 OnClickItem; tap Player07 OnClickItem; tap Player08 OnClickItem; tap ShipSelectPanel/CloseBtn OnclickCloseBtn; wait 1");
        // s[4] follows Select, and nothing was bought.
        Assert.Contains("coins: 499", s[4]);
        Assert.DoesNotContain("ship_unlock", s[4]);
        // Each locked ship shows progress of its own type: best score, big shots, continues or
        // level.
        Assert.Contains("decLabel = BEST SCORE 120/300", s[5]);
        Assert.Contains("decLabel = BIG SHOTS 3/10", s[6]);
        Assert.Contains("decLabel = CONTINUES 2/5", s[7]);
        Assert.Contains("decLabel = REACH LEVEL 20 (7/20)", s[8]);
        // Player08 shows as not yet available.
        Assert.Contains("NameLabel = COMING SOON", s[9]);
        // Browsing locked ships leaves the default ship equipped.
        Assert.Contains("tank: Ship01", s[11]);
    }
}
