/*
 * Plays jobs 2 to 10 end to end. Each test builds a host from a JSON prefs string with
 * Kit2to10.Fresh, gives it a semicolon-separated command script and checks the text screens it
 * returns. Screens yields one block per command, in order, plus a last block after the script
 * ends, so an index picks the screen seen right after that command; Play returns the whole run as
 * one string. A host keeps its Prefs between runs, so a test can change stored days with
 * SetPrefString and run again. Kit2to10 supplies the day arithmetic, the script builders and the
 * parsers that pull numbers and lines out of a block.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

// Jobs 2–10 of JOBS.md, each played through the host from the start.
public class Jobs2to10Tests
{
    [Fact]
    public void Job02_DailyGift_ReserveThenClaimNextDayWithCountingCoins()
    {
        // Starting with 100 coins keeps the later totals easy to read: the claim adds 500, which
        // gives 600.
        using var host = Kit2to10.Fresh("{'ints':{'DiamondMoney':100}}");
        Assert.DoesNotContain("PopBounsObj", host.Play("wait 4"));   // the first visit only records itself
        // Blocks follow the commands: s[0] is the menu after the wait and s[1] the screen after
        // the reserve tap.
        var s = host.Screens("wait 4; tap MainMenuUI/PopBounsObj/reserveBtn OnClickReserveBtn");
        Assert.Contains("sprite: MainMenuUI/BounsObj/BounsTips", s[0]);
        Assert.Contains("ui: MainUI", s[1]);
        Assert.DoesNotContain("BounsTips", s[1]);
        // The reservation is saved in Prefs, so the next run on this host starts in the reserved
        // state.
        Assert.Equal(1, Kit2to10.PrefInt(host, "BounsState"));

        foreach (var day in new[] { "BounsDayString", "BounsReserveDayString" })   // gift days count days since year 1
            Kit2to10.SetPrefString(host, day, (Kit2to10.Today - 1).ToString());  // today is the next day
        // s[0] is the menu with the gift pop, s[1] follows the close tap, s[2] the claim, s[3] one
        // second later and s[4] three seconds after that.
        s = host.Screens("wait 4; tap MainMenuUI OnClickPopCloseBtn; tap MainMenuUI/PopBounsObj/ClaimBtn OnClickClaimBtn; wait 1; wait 3");
        Assert.Contains("TitleSp = Today_Gift_Title", s[0]);
        Assert.DoesNotContain("popCloseObj", s[0]);
        Assert.Contains("ui: BounsUI", s[1]);                          // cannot close before claiming
        Assert.Contains("coins: 600", s[2]);
        Assert.Contains("event: analytics Bouns Claim 1", s[2]);
        // One second after the claim the label is still counting from 100 toward 600, so it lies
        // strictly between them.
        Assert.InRange(Kit2to10.Num(s[3], "label: MainMenuUI/Coin/DiamondLabel = "), 101, 599);
        Assert.Contains("label: MainMenuUI/Coin/DiamondLabel = 600", s[4]);
    }

    [Fact]
    public void Job03_PlayLevel1_HitsTakePiecesAndScore_StagesThenClearSavesLevel()
    {
        using var host = Kit2to10.Fresh("{'ints':{'DiamondMoney':100}}");
        // ToGame is three commands, so s[2] is the first game screen and s[3] follows the first
        // hold.
        var s = host.Screens(Kit2to10.ToGame + "; " + Kit2to10.Times(30, "hold 1 clear") + "; wait 6");
        Assert.Contains("stage: 1/2", s[2]);
        Assert.Contains("Point1/PointSp = Level_Progress_Point", s[2]);
        long tower = Kit2to10.Num(s[2], "tower: ");
        // The shot budget starts at zero used out of the tower's piece count.
        Assert.Contains($"shots: 0/{tower}", s[2]);
        // Hits are the pieces the first hold removed: a tower going from 20 to 13 gives 7.
        long hits = tower - Kit2to10.Num(s[3], "tower: "), score = Kit2to10.Num(s[3], "score: ");
        Assert.True(hits > 0 && score >= hits && (score - hits) % 10 == 0, s[3]);   // 1 a piece on level 1, 10 a near miss
        // The second stage is the first block that shows both stage 2/2 and a tower, which skips
        // the screens of the change-over.
        int next = Kit2to10.First(s, b => b.Contains("stage: 2/2") && b.Contains("tower: "));
        Assert.Contains("gridPar/Point0/FinishSp = FinishSp", s[next]);
        // The rate prompt comes on a won level, so its first screen marks the win.
        int win = Kit2to10.First(s, b => b.Contains("ui: RateUI"));
        Assert.Contains("level: 2", s[win]);
        Assert.Contains("event: analytics LevelPlay level_FirstWin1_50 1", s[win]);
        Assert.Equal(2, Kit2to10.PrefInt(host, "CurrentLevel"));
    }

    [Fact]
    public void Job04_FailThenContinueByVideo_RevivesSameStageWithShotsForPiecesLeft()
    {
        using var host = Kit2to10.Fresh("{'ints':{'CurrentLevel':3}}");
        // Each round holds fire, taps Continue and waits; Continue taps that report an error are
        // passed over below.
        var s = host.Screens(Kit2to10.ToGame + "; " + Kit2to10.Times(4, "hold 1; tap GameOverUI/ContinueObj OnClickContinueBtn; wait 1.6"));
        int over = Kit2to10.First(s, b => b.Contains("ui: FailureUI"));
        Assert.Contains("tank: Ship01 hidden", s[over]);
        Assert.Contains("music: off", s[over]);                       // the faded track stops
        Assert.Contains("label: GameOverUI/BestScoreLabel = ", s[over]);
        // The first Continue tap without an error is the one made on the game-over screen.
        int tap = Kit2to10.First(s, b => b.StartsWith("tap GameOverUI/ContinueObj") && !b.Contains("error:"));
        Assert.Contains("event: video", s[tap]);
        string revived = s[tap + 1];
        Assert.Contains("ui: GameUI", revived);
        Assert.Contains("event: analytics Level level_revive videoReviveFinish", revived);
        Assert.Equal(Kit2to10.Line(s[over], "stage: "), Kit2to10.Line(revived, "stage: "));
        var shots = Regex.Match(revived, @"^shots: (\d+)/(\d+)", RegexOptions.Multiline);
        // Shots left, budget minus used, must equal the pieces still standing: for shots 5/12 the
        // tower must read 7.
        Assert.Equal(Kit2to10.Num(revived, "tower: "), long.Parse(shots.Groups[2].Value) - long.Parse(shots.Groups[1].Value));
        Assert.True(Kit2to10.PrefInt(host, "reviveTimes") >= 1);

        // a video that loads while the menu or the game-over screen shows
        s = host.Screens("wait 3; video ready; video unready; tap MainMenuUI PlayBtn; wait 4; " + Kit2to10.Times(4, "hold 1; wait 0.5") + "; wait 2.5; video ready", "--video", "unready");
        // s[1] follows the first ready, which comes while the menu shows.
        Assert.DoesNotContain("error:", s[1]);
        // Indexed from the end because the last block follows the script: s[^3] is the game-over
        // screen before the video loads and s[^2] the screen right after it loads.
        Assert.Contains("ui: FailureUI", s[^3]);
        Assert.DoesNotContain("ContinueObj", s[^3]);
        Assert.Contains("object: GameOverUI/ContinueObj", s[^2]);
    }

    [Fact]
    public void Job05_NearMissesPayTenTimesLevelAndFillEightPips_BigShotFires30BallsAtTwiceTheLevel()
    {
        using var host = Kit2to10.Fresh("{'ints':{'CurrentLevel':2,'burstTimes':9}}");   // level 2's first stage stands still
        // Three short holds fill power with near misses; s[7] is the fire tap that spends the
        // power and s[8] shows what the big shot did.
        var s = host.Screens(Kit2to10.ToGame + "; hold 0.3 clear; hold 0.3 clear; hold 0.3 clear; wait 0.5; tap GameHud OnClickFireBtn; wait 4");
        // Pips are read after the first hold, and hits are the tower's drop across that same hold.
        long pips = Kit2to10.Num(s[3], "label: GameHud/PowerBtn/PowerLabel = "), hits = Kit2to10.Num(s[2], "tower: ") - Kit2to10.Num(s[3], "tower: ");
        Assert.InRange(pips, 1, 7);
        Assert.Equal(2 * hits + 20 * pips, Kit2to10.Num(s[3], "score: "));   // a pip and 10 × level a near miss
        Assert.Matches(@"NearMiss\d/ScoreLabel = \+20", s[3]);
        // s[5] follows the third hold, and by then the bar is full.
        Assert.Contains("label: GameHud/PowerBtn/PowerLabel = 8", s[5]);
        Assert.Contains("label: GameHud/PowerBtn/PowerLabel = 0", s[7]);
        Assert.Contains("event: analytics Tool BigShoot times", s[7]);
        Assert.Contains("event: analytics Store ship_unlock 1005", s[7]);   // the tenth burst unlocks the burst ship
        // The fire tap launches 30 balls, and each one takes a piece.
        Assert.Equal(Kit2to10.Num(s[7], "tower: ") - 30, Kit2to10.Num(s[8], "tower: "));
        // Each ball scores twice the level: 30 × 4 = 120 on level 2.
        Assert.Equal(Kit2to10.Num(s[7], "score: ") + 30 * 4, Kit2to10.Num(s[8], "score: "));
        Assert.Equal(10, Kit2to10.PrefInt(host, "burstTimes"));
    }

    [Fact]
    public void Job06_TntHitBlowsUpItsSegmentWithoutFailing()
    {
        // TNT comes by chance (a third of the stages past level 10, by level + clock second): a run plays 60 s
        // holding fire whenever no border is in the way, and the next run (a new layout) tries again, at most 8.
        string seen = null;
        // Levels 61 to 68 give at most eight runs; the loop stops as soon as one TNT hit has been
        // seen.
        for (int level = 61; level < 69 && seen == null; level++)
        {
            using var host = Kit2to10.Fresh($"{{'ints':{{'CurrentLevel':{level}}}}}");
            var s = host.Screens(Kit2to10.ToGame + "; " + Kit2to10.Times(60, "hold 1 clear"));
            for (int i = 1; i < s.Length && seen == null; i++)
            {
                // A TNT hit shows as two consecutive screens on the same stage where tnt goes from
                // 1 to 0.
                var before = Regex.Match(s[i - 1], @"borders=(\d+) near=\d+ tnt=1");
                var after = Regex.Match(s[i], @"borders=(\d+) near=\d+ tnt=0");
                if (!before.Success || !after.Success || Kit2to10.Line(s[i - 1], "stage: ") != Kit2to10.Line(s[i], "stage: ")) continue;
                seen = s[i];
                Assert.True(int.Parse(after.Groups[1].Value) < int.Parse(before.Groups[1].Value), s[i]);   // its segment is gone
                Assert.DoesNotContain("vibrate-big", s[i]);
                // Checks this screen and at most three after it; Math.Min keeps the index inside
                // the array.
                Assert.DoesNotContain("ui: FailureUI", s[i] + s[Math.Min(i + 3, s.Length - 1)]);
            }
        }
        // Fails only when none of the runs met a TNT hit.
        Assert.NotNull(seen);
    }

    [Fact]
    public void Job07_BonusStage_CoinRingAndSlotPayThenLevelClears()
    {
        using var host = Kit2to10.Fresh("{'ints':{'CurrentLevel':2}}");
        var s = host.Screens(Kit2to10.ToGame + "; " + Kit2to10.Times(40, "hold 1 clear"));
        // On level 2 the third progress dot has the _F sprite that marks a reward stage.
        Assert.Contains("Point2/PointSp = Level_Progress_Point_F", s[2]);
        // The bonus stage is the first screen that shows the bonus-time object.
        int bonus = Kit2to10.First(s, b => b.Contains("object: TipsPanel/BounsTimeObj"));
        Assert.Contains("stage: 3/3 bonus", s[bonus]);
        Assert.Contains("slot: shown", s[bonus]);
        Assert.Contains("coin=36", s[bonus]);
        Assert.DoesNotContain("tower: ", s[bonus]);                   // the slot stands instead of the tower
        // The budget shows a dash where a tower count would be.
        Assert.Matches(@"(?m)^shots: \d+/-$", s[bonus]);
        // Coins at the start of the bonus stage are the base for everything earned on it.
        long start = Kit2to10.Num(s[bonus], "coins: ");
        foreach (var b in s.Skip(bonus).Where(b => b.Contains(" taken=")))   // the slot pays only after the 36th coin
            Assert.InRange(Kit2to10.Num(b, "coins: ") - start, 0, long.Parse(Regex.Match(b, @"taken=(\d+)").Groups[1].Value));
        int win = Kit2to10.First(s, b => b.Contains("ui: RateUI"));
        Assert.Contains("level: 3", s[win]);
        // a coin for each of the 36 coin borders, then the slot's 20–25 below level 7
        Assert.InRange(Kit2to10.Num(s[win], "coins: ") - start, 56, 61);
    }

    [Fact]
    public void Job08_ResultScreen_ScoreAndLevel_CoinVideoOnce_NextStartsNextLevel()
    {
        using var host = Kit2to10.Fresh("{'ints':{'DiamondMoney':100,'RateState':1}}");   // rate prompt already answered
        // ToGame (3 commands) plus 30 holds ends at s[32], so s[33] is the result after the 6 s
        // wait, s[35] follows the coin video and s[38] follows the 5 s wait after Next and Escape.
        var s = host.Screens(Kit2to10.ToGame + "; " + Kit2to10.Times(30, "hold 1 clear")
            + "; wait 6; tap ResultPanel/CoinVideoBtn OnClickCoinVideoBtn; wait 0.1; tap ResultPanel/NextBtn OnClickNextBtn; key escape; wait 5");
        string result = s[33];
        Assert.Contains("label: ResultPanel/LevelLabel = SPACE 1", result);
        Assert.Contains("label: ResultPanel/ScoreLabel = " + Kit2to10.Num(result, "score: "), result);
        // The coin video pays 100, and its button leaves the panel.
        Assert.Contains("coins: " + (Kit2to10.Num(result, "coins: ") + 100), s[35]);
        Assert.DoesNotContain("CoinVideoBtn", s[35]);
        Assert.Contains("ui: GameUI", s[38]);                       // Escape right after Next changed nothing
        Assert.DoesNotContain("panel: MainMenuUI", s[38]);
        Assert.Contains("label: GameHud/levelnamelabel = SPACE 2", s[38]);
        // Level 2 is a bonus level, so it has three stages.
        Assert.Contains("stage: 1/3", s[38]);

        using var buyer = Kit2to10.Fresh("{'ints':{'RateState':1}}");   // Buy → Close saves the best as Back does
        // One long hold clears level 1: s[4] is the result, s[5] the Buy tap and s[8] the screen
        // after the shop is closed.
        s = buyer.Screens(Kit2to10.ToGame + "; hold 20 clear; wait 6; tap ResultPanel/ShipOfferObj/ShipBuyBtn OnClickBuyShipBtn; wait 2; "
            + "tap ShipSelectPanel/CloseBtn OnclickCloseBtn; wait 2");
        long score = Kit2to10.Num(s[4], "score: ");
        Assert.True(score >= 300, s[4]);   // past the score ship's 300
        // The trailing newline stops a longer number from matching.
        Assert.Contains($"best: {score}\n", s[8]);
        // The unlock may come on any screen from the Buy tap onward.
        Assert.Contains("event: analytics Store ship_unlock 1003", string.Concat(s[5..]));
    }

    [Fact]
    public void Job09_ShopBuysShipAndBullet_ShowsProgress_CloseAppliesLastUsable()
    {
        using var host = Kit2to10.Fresh("{'ints':{'DiamondMoney':1000}}");
        // s[3] picks Player01, s[4] selects it, s[5] shows the locked Player02, s[7] picks
        // bullet01, s[8] buys it and s[10] is the screen after closing.
        var s = host.Screens("wait 3; tap MainMenuUI OnClickPlayerBtn; wait 1; tap Player01 OnClickItem; tap ShipSelectPanel OnClickSelect; "
            + "tap Player02 OnClickItem; tap ShipSelectPanel OnClickBulletPage; tap bullet01 OnClickItem; tap ShipSelectPanel OnClickBulletSelect; tap ShipSelectPanel/CloseBtn OnclickCloseBtn; wait 1");
        Assert.Contains("CoinFlag/CoinLabel = 500", s[3]);
        // 1000 coins minus the 500 price leaves 500, and the 300 bullet then leaves 200.
        Assert.Contains("coins: 500", s[4]);
        Assert.Contains("event: analytics Store ship_unlock 1001", s[4]);
        Assert.Contains("decLabel = REACH LEVEL 5 (1/5)", s[5]);
        Assert.Contains("StartLabel = LOCKED", s[5]);
        Assert.Contains("BulletCoinFlag/BulletCoinLabel = 300", s[7]);
        Assert.Contains("coins: 200", s[8]);
        Assert.Contains("event: analytics Store bullet_unlock 2", s[8]);
        // Closing applies the ship and the bullet that were bought, not the locked ship browsed
        // last.
        Assert.Contains("tank: Ship02", s[10]);
        Assert.Contains("bullet: 2", s[10]);
    }

    [Fact]
    public void Job10_ReachingLevel5UnlocksTheLevelShip()
    {
        using var host = Kit2to10.Fresh("{'ints':{'CurrentLevel':4}}");
        // Starting at level 4, the win is the first screen with the level 4 first-win event, and
        // that is where reaching level 5 unlocks the ship.
        var s = host.Screens(Kit2to10.ToGame + "; " + Kit2to10.Times(50, "hold 1 clear"));
        Assert.DoesNotContain("ship_unlock", s[0]);
        int win = Kit2to10.First(s, b => b.Contains("level_FirstWin1_50 4"));
        Assert.Contains("event: analytics Store ship_unlock 1002", s[win]);
        // Each ship's unlock is stored as its own int.
        Assert.Equal(1, Kit2to10.PrefInt(host, "Ship_1002"));
    }
}

/// <summary>
/// Helpers shared by the job and rule tests: building hosts, making command scripts, and reading
/// screens and saved prefs.
/// </summary>
static class Kit2to10
{
    /// <summary>
    /// Three commands: wait on loading, tap Play, then wait for the game to build, so the first
    /// game screen is index 2.
    /// </summary>
    public const string ToGame = "wait 3; tap MainMenuUI PlayBtn; wait 4";

    /// <summary>
    /// Whole local days since year 1, taken from DateTime ticks, so the value changes at local
    /// midnight.
    /// </summary>
    public static long Today => new TimeSpan(DateTime.Now.Ticks).Days;

    // Runs a case that needs the host's day to be the one it was given, again when midnight passed during it.
    public static T OnOneDay<T>(Func<long, T> run)
    {
        // Reads the day, runs the case and checks the day again; a run that began on day N and
        // ended on N+1 is thrown away and played again with N+1.
        for (long day = Today; ; day = Today)
        {
            T result = run(day);
            if (Today == day) return result;
        }
    }

    public static HostRun Fresh(string prefs) => new HostRun { Prefs = prefs.Replace('\'', '"') };   // ' for "

    /// <summary>
    /// Repeats a command group n times joined by "; ", so Times(2, "hold 1; wait 0.5") gives four
    /// commands.
    /// </summary>
    public static string Times(int n, string commands) => string.Join("; ", Enumerable.Repeat(commands, n));

    public static int First(string[] blocks, Func<string, bool> match)
    {
        // Index of the first matching block; if no block matches, the assertion fails and prints
        // every block.
        int i = Array.FindIndex(blocks, b => match(b));
        Assert.True(i >= 0, "no such screen in:\n" + string.Join("> ", blocks));
        return i;
    }

    /// <summary>
    /// Returns the whole line that begins with key, or an empty match value when the line is
    /// absent, so two blocks that both lack the line compare equal.
    /// </summary>
    public static string Line(string block, string key) => Regex.Match(block, "^" + Regex.Escape(key) + ".*$", RegexOptions.Multiline).Value;

    /// <summary>
    /// Reads the integer right after key at the start of a line, so "shots: " on "shots: 3/12"
    /// gives 3; fails the test when the key is absent.
    /// </summary>
    public static long Num(string block, string key)
    {
        var m = Regex.Match(block, "^" + Regex.Escape(key) + @"(-?\d+)", RegexOptions.Multiline);
        Assert.True(m.Success, key + " not in:\n" + block);
        return long.Parse(m.Groups[1].Value);
    }

    /// <summary>
    /// Parses the prefs the host holds now, so every read sees what the last run saved.
    /// </summary>
    static JsonNode Saved(HostRun host) => JsonNode.Parse(host.Prefs);

    /// <summary>
    /// Gives -999 when the ints section or the key is absent, so a missing key never equals the -1,
    /// 0 or 1 the tests expect.
    /// </summary>
    public static int PrefInt(HostRun host, string key) => Saved(host)["ints"]?[key]?.GetValue<int>() ?? -999;

    /// <summary>
    /// Gives null when the strings section or the key is absent.
    /// </summary>
    public static string PrefString(HostRun host, string key) => Saved(host)["strings"]?[key]?.GetValue<string>();

    /// <summary>
    /// Creates the strings section if the prefs have none, writes the value, then stores the
    /// serialized JSON back on the host.
    /// </summary>
    public static void SetPrefString(HostRun host, string key, string value)
    {
        var prefs = Saved(host);
        prefs["strings"] ??= new JsonObject();
        prefs["strings"][key] = value;
        host.Prefs = prefs.ToJsonString();
    }
}
