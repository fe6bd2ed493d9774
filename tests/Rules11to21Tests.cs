/*
 * Checks the rules behind jobs 11 to 21 by playing scripts through HostRun and indexing the
 * screens each command leaves, one block per command plus one on quitting. Hosts come from
 * WithPrefs or from a bare HostRun. Level 3 losses go through UntilLost, which replays a script
 * until every chosen screen shows the game-over UI. The cases cover the back key on each screen,
 * interstitial timing, notifications, today's best, weak devices and billing callbacks.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Jobs11to21Tests;

// The rules, branches and error paths jobs 11 to 21 rest on.
public class Rules11to21Tests
{
    // Level 3 lost by holding fire blind: the layout follows the clock's second, so a few layouts let every ball
    // through; such a run is played again.
    static string[] UntilLost(string prefs, string commands, int[] lostAt, params string[] options)
    {
        // At most eight attempts; the eighth is returned even if it did not lose, so the caller's
        // assertions then fail on it.
        for (int attempt = 0; ; attempt++)
        {
            using var host = WithPrefs(prefs);
            string[] b = host.Screens(commands, options);
            // Every index in lostAt must show the game-over UI, for example 4, 8 and 12 for three
            // losses in one script.
            if (lostAt.All(i => b[i].Contains("ui: FailureUI")) || attempt == 7) return b;
        }
    }

    [Fact]
    public void BackKeyActsPerScreenAndIsIgnoredWhileLoadingPlayingAndInCredits()
    {
        string[] b;
        using (var host = WithPrefs("{\"ints\":{\"MenuTimes\":1,\"BounsState\":0}}"))      // the gift pop opens
            b = host.Screens("wait 1.3; key escape; wait 3; key escape; tap MainMenuUI OnClickSetting; key escape; wait 0.5; " +
                "tap MainMenuUI OnClickSetting; tap SettingPanel OnClickCreditBtn; key escape; tap CreditPanel PlayAlphaAnima; wait 1; " +
                "key escape; wait 0.5; tap MainMenuUI OnClickPlayerBtn; wait 1; key escape; wait 1");
        // b[1] is the back key pressed at 1.3 s, still during loading, where it does nothing.
        Assert.Contains("ui: LoadingUI", b[1]);
        Assert.Contains("ui: BounsUI", b[2]);
        Assert.Contains("ui: MainUI", b[3]);                 // gift pop closed
        Assert.Contains("ui: MainUI", b[5]);                 // settings closed
        Assert.DoesNotContain("PopBounsObj", b[6]);
        Assert.DoesNotContain("panel: SettingPanel", b[6]);
        // b[9] is the back key inside credits: it does nothing, and only PlayAlphaAnima closes
        // them.
        Assert.Contains("ui: CreditUI", b[9]);
        Assert.Contains("panel: CreditPanel", b[9]);
        Assert.Contains("ui: SettingUI", b[11]);
        Assert.Contains("ui: MainUI", b[12]);                // the key works again once credits close
        Assert.Contains("ui: CharacterUI", b[15]);
        Assert.Contains("ui: MainUI", b[17]);                // shop closed
        Assert.DoesNotContain("panel: ShipSelectPanel", b[17]);

        using (var host = new HostRun())
            b = host.Screens("wait 3; tap MainMenuUI PlayBtn; wait 4; key escape; hold 6 clear; wait 7; hold 6 clear; wait 6; " +
                "key escape; wait 1; key escape; wait 2");
        // Back during play changes nothing.
        Assert.Contains("ui: GameUI", b[3]);
        Assert.Contains("stage: 2/2", b[5]);                 // play went on
        Assert.Contains("ui: RateUI", b[7]);
        Assert.Contains("ui: ResultUI", b[8]);               // rate declined
        Assert.DoesNotContain("panel: RateDialog", b[9]);
        Assert.Contains("panel: MainMenuUI", b[11]);         // result: back to the menu
        Assert.DoesNotContain("panel: ResultPanel", b[11]);

        // The loss shows at b[4], and the back key there leads to the menu at b[6].
        b = UntilLost("{\"ints\":{\"CurrentLevel\":3}}", "wait 3; tap MainMenuUI PlayBtn; wait 4; hold 2.5; wait 2.5; key escape; wait 2", new[] { 4 });
        Assert.Contains("ui: FailureUI", b[4]);
        Assert.Contains("panel: MainMenuUI", b[6]);          // game over: back to the menu
        Assert.DoesNotContain("panel: GameOverUI", b[6]);
    }

    [Fact]
    public void InterstitialOnlyThirtySecondsInAndFiveAfterAVideoOrAfterThreeGames()
    {
        // {0} sets how long after the coin video the Back tap comes.
        const string videoThenBack = "; tap RateDialog OnClickNotReally; wait 2; tap ResultPanel OnClickCoinVideoBtn; wait 0.1; wait {0}; " +
            "tap ResultPanel OnclickBackBtn";
        string[] b;
        using (var host = new HostRun())
            b = host.Screens(ClearLevel1 + string.Format(videoThenBack, 0));
        // b[9] is the coin video tap and b[12] the Back tap, which comes after more than 30 s of
        // play.
        Assert.Contains("event: video", b[9]);
        // Parsed with the invariant culture so that a "." decimal point reads the same on every
        // machine.
        Assert.True(float.Parse(Value(b[12], "time"), System.Globalization.CultureInfo.InvariantCulture) >= 30, b[12]);
        Assert.DoesNotContain("event: interstitial", b[12]);
        using (var host = new HostRun())
            b = host.Screens(ClearLevel1 + string.Format(videoThenBack, 5.1));
        Assert.Contains("event: interstitial", b[12]);

        // Three games lost inside the first 30 s: the third restart brings one.
        b = UntilLost("{\"ints\":{\"CurrentLevel\":3}}", "wait 3; tap MainMenuUI PlayBtn; wait 4; hold 2; wait 2; " +
            "tap GameOverUI/RestartObj OnClickRestartBtn; wait 2; hold 2; wait 2; tap GameOverUI/RestartObj OnClickRestartBtn; wait 2; " +
            "hold 2; wait 2; tap GameOverUI/RestartObj OnClickRestartBtn", new[] { 4, 8, 12 }, "--video", "unready");
        // With the video unready each loss offers Restart at once; the restarts at b[5] and b[9]
        // bring no interstitial, and the third, at b[13], brings one before 30 s of play.
        Assert.All(new[] { 4, 8, 12 }, i => Assert.Contains("ui: FailureUI", b[i]));
        Assert.DoesNotContain("event: interstitial", b[5] + b[9]);
        Assert.Contains("event: interstitial", b[13]);
        Assert.True(float.Parse(Value(b[13], "time"), System.Globalization.CultureInfo.InvariantCulture) < 30, b[13]);
    }

    [Fact]
    public void NotificationsOnLeavingAndQuittingFollowTheGiftStateAndTheSetting()
    {
        string[] b;
        using (var host = WithPrefs("{\"ints\":{\"BounsState\":1}}"))          // reserved: reminder type 2
            b = host.Screens("wait 3; focus off; focus on");
        // Alarms carry a reminder type after the flag, and only type 2 may appear here.
        Assert.Matches(@"notification-alarm (true|false) 2 \d", b[1]);
        Assert.DoesNotMatch(@"notification-alarm (true|false) 1 ", b[1]);
        // b[2] is focus returning, which clears pending notifications.
        Assert.Contains("event: notification-clear", b[2]);
        Assert.Matches(@"notification-alarm (true|false) 2 \d", b[3]);        // on quitting too

        using (var host = WithPrefs("{\"ints\":{\"BounsTimes\":7}}"))          // all gifts taken: no gift reminder
            b = host.Screens("wait 3; focus off");
        Assert.Matches(@"notification-alarm (true|false) 0 \d", b[1]);
        Assert.DoesNotMatch(@"notification-alarm (true|false) [12] ", b[1]);

        using (var host = new HostRun())
            b = host.Screens("wait 3; tap MainMenuUI OnClickSetting; tap SettingPanel OnClickNotificationBtn; focus off");
        // With notifications turned off in settings, no alarm comes on leaving (b[3]) or on
        // quitting (b[4]).
        Assert.DoesNotContain("notification-alarm", b[3] + b[4]);
    }

    [Fact]
    public void TodaysBestTipShowsOnlyOnTheSameDayAndANewDayResetsIt()
    {
        // 24 short holds let the score pass 20 and then 40 within one run.
        string commands = "wait 3; tap MainMenuUI PlayBtn; wait 4" + string.Concat(Enumerable.Repeat("; hold 0.2 clear", 24));
        // Stores day as today's day, a best of 40 and a today's best of 20, and hands back the
        // prefs saved after the run.
        string Play(long day, out string prefs)
        {
            using var host = WithPrefs("{\"strings\":{\"TodayString\":\"" + day + "\",\"BestScore\":\"40\",\"TodayBestScore\":\"20\"}}");
            string all = host.Play(commands);
            prefs = host.Prefs;
            return all;
        }
        string sameDay = Kit2to10.OnOneDay(today => Play(today, out _));
        // The today icon must come first, because the score passes 20 before it passes 40.
        int todayTip = sameDay.IndexOf("= Best_Today_ICON"), bestTip = sameDay.IndexOf("= Best_Score_ICON");
        Assert.True(todayTip > 0 && bestTip > todayTip, sameDay);

        // Storing yesterday makes the run start a new day, so the day passed in is the one the
        // saved prefs must hold.
        var (newDay, saved, today) = Kit2to10.OnOneDay(day => (Play(day - 1, out string prefs), prefs, day));
        Assert.DoesNotContain("Best_Today_ICON", newDay);
        Assert.Contains("Best_Score_ICON", newDay);
        // The patterns allow any spaces after the colon.
        Assert.Matches("\"TodayBestScore\": *\"0\"", saved);
        Assert.Matches("\"TodayString\": *\"" + today + "\"", saved);
    }

    [Fact]
    public void WeakDeviceGivesFiveToElevenHitsAStageNoBonusStageAndNoVibration()
    {
        using var host = WithPrefs("{\"ints\":{\"CurrentLevel\":2}}");                // a bonus level elsewhere
        // --low-memory selects the weak-device rules: b[2] and b[4] are the two stages and b[6]
        // shows the next level.
        string[] b = host.Screens("wait 3; tap MainMenuUI PlayBtn; wait 4; hold 3 clear; wait 7; hold 3 clear; wait 6", "--low-memory");
        Assert.Contains("stage: 1/2\n", b[2]);
        Assert.InRange(Number(b[2], "tower"), 5, 11);
        // A weak device gets no near-miss or TNT borders.
        Assert.Contains("near=0 tnt=0", b[2]);
        Assert.Contains("stage: 2/2\n", b[4]);
        Assert.InRange(Number(b[4], "tower"), 5, 11);
        Assert.Contains("level: 3", b[6]);
        // Level 2 loses its bonus stage, so it has only two stages.
        Assert.DoesNotContain("bonus", string.Concat(b));
        Assert.DoesNotContain("event: vibrate", string.Concat(b));
    }

    [Fact]
    public void BillingForAnUnknownProductDoesNothingWhilePurchaseSuccessForRemoveAdsTurnsAdsOff()
    {
        using var host = new HostRun();
        // Calls the billing callbacks directly on Platform: b[1] and b[2] use an unknown product
        // and b[3] the ads-removal product.
        string[] b = host.Screens("wait 2; tap Platform OnBillSuccessed gold_pack; tap Platform OnPurchaseSuccess gold_pack; " +
            "tap Platform OnPurchaseSuccess remove_ads");
        Assert.DoesNotContain("event:", b[1] + b[2]);
        Assert.DoesNotContain("error:", b[1] + b[2]);
        Assert.Contains("event: billing ads-free on", b[3]);
    }
}
