/*
 * Every test starts the host through HostRun and asserts on the screens it prints. Block i of
 * Screens is the output after command i of the script, and the appended quit adds one more block
 * while the host is still running. Screens are read as "key: value" lines through Value and
 * Number. A second Screens call on the same HostRun restarts the host over the same data folder,
 * so it loads what the first run saved.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// One test per job, 11 to 21 of JOBS.md, each through the host from start-up.
public class Jobs11to21Tests
{
    // Level 1 played through with the host's aim (its layout is fixed; rings stand still): blocks 0..6, the result
    // screen with the one-time rate prompt in block 6 (time 32).
    internal const string ClearLevel1 = "wait 3; tap MainMenuUI PlayBtn; wait 4; hold 6 clear; wait 7; hold 6 clear; wait 6";

    /// <summary>
    /// Returns the text after "key: " on the first line of the block that starts with the key, or
    /// an empty string when there is no such line; the key is escaped so that it matches literally.
    /// </summary>
    internal static string Value(string block, string key) =>
        Regex.Match(block, "^" + Regex.Escape(key) + ": (.*)$", RegexOptions.Multiline).Groups[1].Value;

    /// <summary>
    /// An absent key gives an empty string, which int.Parse rejects with a FormatException, so a
    /// missing line fails the test.
    /// </summary>
    internal static int Number(string block, string key) => int.Parse(Value(block, key));

    /// <summary>
    /// The initializer runs after the constructor has created the data folder, so the prefs file is
    /// in place before the host first starts.
    /// </summary>
    internal static HostRun WithPrefs(string json) => new HostRun { Prefs = json };

    [Fact]
    public void Job11_SettingsToggleMusicSoundVibrationNotificationsShowCreditsAndAreSaved()
    {
        using var host = new HostRun();
        // Blocks: 0 wait, 1 open settings, 2 music toggle, 3 wait, 4 to 6 the sound, vibration and
        // notification toggles, 7 credits, 8 credit animation, 9 wait, 10 close, 11 wait.
        string[] b = host.Screens("wait 3; tap MainMenuUI OnClickSetting; tap SettingPanel OnClickMusicBtn; wait 1; " +
            "tap SettingPanel OnClickSoundBtn; tap SettingPanel OnClickVibrateBtn; tap SettingPanel OnClickNotificationBtn; " +
            "tap SettingPanel OnClickCreditBtn; tap CreditPanel PlayAlphaAnima; wait 1; tap SettingPanel OnClickCloseBtn; wait 1");
        Assert.Contains("sprite: SettingPanel/Dialog/MusicSp = Toggle_Off", b[2]);
        Assert.Contains("music: off", b[3]);
        Assert.Contains("label: SettingPanel/Dialog/NotificationSp/NotificationLabel = OFF", b[6]);
        Assert.Contains("event: notification-status off", b[6]);
        Assert.Contains("panel: CreditPanel", b[7]);
        Assert.Contains("ui: SettingUI", b[9]);
        Assert.DoesNotContain("panel: CreditPanel", b[9]);
        Assert.DoesNotContain("panel: SettingPanel", b[11]);

        // Restart on the same data: music starts off at block 0, the other toggles read off once
        // settings open at block 1, and the music tap at block 2 brings bgm_main back by block 3.
        string[] again = host.Screens("wait 3; tap MainMenuUI OnClickSetting; tap SettingPanel OnClickMusicBtn; wait 1");
        Assert.Contains("music: off", again[0]);
        foreach (var toggle in new[] { "SoundSp", "VibrateSp", "NotificationSp" })
            Assert.Contains($"sprite: SettingPanel/Dialog/{toggle} = Toggle_Off", again[1]);
        Assert.Contains("music: bgm_main", again[3]);

        // Block 3 follows a two-second wait with the credits open, and block 5 comes one second
        // after the return tap.
        again = host.Screens("wait 3; tap MainMenuUI OnClickSetting; tap SettingPanel OnClickCreditBtn; wait 2; tap CreditPanel ReturnToExitUI; wait 1");
        Assert.Contains("panel: CreditPanel", again[3]);
        Assert.DoesNotContain("panel: CreditPanel", again[5]);   // returning to the exit dialog hides the credits
    }

    [Fact]
    public void Job12_BackKeyOnTheMenuOpensTheExitDialogWhichCancelsOrQuits()
    {
        using var host = new HostRun();
        // Blocks: 1 the first escape opens the exit dialog, 2 the second cancels back to MainUI, 3
        // the dialog is gone a second later, 4 escape opens it again, 5 OK.
        string[] b = host.Screens("wait 3; key escape; key escape; wait 1; key escape; tap ExitPanel OnClickOk; wait 1");
        Assert.Contains("ui: ExitUI", b[1]);
        Assert.Contains("object: ExitPanel/Dialog/OkBtn", b[1]);
        Assert.Contains("ui: MainUI", b[2]);
        Assert.DoesNotContain("panel: ExitPanel", b[3]);
        Assert.Contains("ui: ExitUI", b[4]);
        Assert.Equal(6, b.Length);                       // OK quit the game: nothing after it ran
        // Block 5 holds the command and then the quit line with no prompt between them, because OK
        // ended the session.
        Assert.StartsWith("tap ExitPanel OnClickOk\nquit\n", b[5]);
        Assert.Contains("event: analytics Tool exit_page ExitUI", b[5]);

        using var player = new HostRun();                // Escape right after Play changes nothing
        // Block 3 comes four seconds after Play and the escape, and it still shows the game screen
        // with no exit dialog.
        b = player.Screens("wait 3; tap MainMenuUI PlayBtn; key escape; wait 4");
        Assert.DoesNotContain("panel: ExitPanel", b[3]);
        Assert.Contains("ui: GameUI", b[3]);
        Assert.Contains("panel: GameHud", b[3]);
    }

    [Fact]
    public void Job13_RateDialogYeahThenRateCallsRatingClosesAndIsShownOnlyOnce()
    {
        using var host = new HostRun();
        // ClearLevel1 fills blocks 0 to 6, so Yeah is block 7, the wait 8, Rate 9 and the last
        // wait 10.
        string[] b = host.Screens(ClearLevel1 + "; tap RateDialog OnClickYeah; wait 0.5; tap RateDialog OnClickRate; wait 1");
        Assert.Contains("ui: RateUI", b[6]);
        Assert.Contains("object: RateDialog/Step0/YeahBtn", b[6]);
        Assert.Contains("object: RateDialog/Step1/RateBtn", b[8]);
        Assert.Contains("event: rating", b[9]);
        Assert.Contains("ui: ResultUI", b[9]);
        Assert.DoesNotContain("panel: RateDialog", b[10]);

        // Level 1 again (saved level put back): the result screen comes without the prompt.
        host.Prefs = Regex.Replace(host.Prefs, "\"CurrentLevel\": *\\d+", "\"CurrentLevel\": 1");
        // Every pref except CurrentLevel is kept, so the prompt stays spent and block 6 shows the
        // result screen without it.
        string[] again = host.Screens(ClearLevel1);
        Assert.Contains("ui: ResultUI", again[6]);
        Assert.DoesNotContain("panel: RateDialog", again[6]);
    }

    [Fact]
    public void Job14_PlayReportsAnalyticsVibratesOnHitsAndLeavingSetsNotificationsThatReturnClears()
    {
        using var host = new HostRun();
        // Blocks: 1 Play, 2 the level starting, 3 a one-second hold, 4 focus lost, 5 focus
        // regained, 6 the appended quit, which reports leaving from GameUI.
        string[] b = host.Screens("wait 3; tap MainMenuUI PlayBtn; wait 4; hold 1 clear; focus off; focus on");
        Assert.Contains("event: analytics LevelPlay level_FirstPlay1_50 1", b[1]);
        Assert.Contains("event: banner hide", b[2]);
        Assert.Matches(@"event: vibrate x\d+", b[3]);
        // Losing focus schedules two alarms, numbered 0 and 1, and each line must end right after
        // a single digit.
        Assert.Matches(@"event: notification-alarm (true|false) 0 \d\n", b[4]);
        Assert.Matches(@"event: notification-alarm (true|false) 1 \d\n", b[4]);
        Assert.Contains("event: notification-clear", b[5]);
        Assert.DoesNotContain("notification-alarm", b[5]);
        Assert.Contains("event: analytics Tool exit_page GameUI", b[6]);
    }

    [Fact]
    public void Job15_RemoveAdsPurchaseTurnsAdsOffWhileDoubleCoinsDoesNot()
    {
        using var host = new HostRun();
        // Block 1 is the double_coins purchase and block 2 is remove_ads; only the second prints a
        // billing line.
        string[] b = host.Screens("wait 2; tap Platform OnBillSuccessed double_coins; tap Platform OnBillSuccessed remove_ads");
        Assert.DoesNotContain("event: billing", b[1]);
        Assert.Contains("event: billing ads-free on", b[2]);
        Assert.Contains("event: banner hide", b[2]);
    }

    [Fact]
    public void Job16_LevelBestScoreAndCoinsSurviveARestart()
    {
        using var host = new HostRun();
        // After level 1 is cleared, the rate prompt is declined at block 7, and Back at block 9
        // leads to the menu, which is read at block 10.
        string[] b = host.Screens(ClearLevel1 + "; tap RateDialog OnClickNotReally; wait 0.5; tap ResultPanel OnclickBackBtn; wait 2");
        Assert.Contains("panel: MainMenuUI", b[10]);
        string best = Value(b[10], "best"), coins = Value(b[10], "coins");
        Assert.Equal(Value(b[6], "score"), best);

        // A fresh start on the same data must show the next level with the same best and coins,
        // all on the first screen.
        string[] again = host.Screens("wait 3");
        Assert.Contains("level: 2", again[0]);
        Assert.Contains("best: " + best, again[0]);
        Assert.Contains("coins: " + coins, again[0]);
    }

    [Fact]
    public void Job17_WeakDeviceRunsLowQualityWithMusicSoundAndVibrationOff()
    {
        using var host = new HostRun();
        // --low-memory reaches the host as a command-line option after the data folder; block 0 is
        // the menu after start-up and block 1 is the opened settings.
        string[] b = host.Screens("wait 3; tap MainMenuUI OnClickSetting", "--low-memory");
        Assert.Contains("quality: Low", b[0]);
        Assert.Contains("music: off", b[0]);
        Assert.Contains("event: analytics Tool Quality Low", b[0]);
        foreach (var toggle in new[] { "MusicSp", "SoundSp", "VibrateSp" })
            Assert.Contains($"sprite: SettingPanel/Dialog/{toggle} = Toggle_Off", b[1]);
    }

    [Fact]
    public void Job18_PatternSceneBuildsTurnsRebuildsTheChosenPatternAndClears()
    {
        using var host = new HostRun();
        // Blocks: 0 scene loaded, 1 one second on, 2 index set, 3 rebuild, 4 half a second on, 5
        // clear, 6 after it, 7 index set to -1, 8 show.
        string[] b = host.Screens("scene pattern; wait 1; set PatternTestSpawner CurSelectIndex 13; " +
            "tap PatternTestSpawner RebuildCurrentPattern; wait 0.5; tap PatternTestSpawner ClearRings; wait 0.1; set PatternTestSpawner CurSelectIndex -1; show");
        Assert.Contains("pattern: 0 of 25 Easy_00", b[0]);
        Assert.Contains("ring: Easy_00(Clone) segments=3 pieces=21", b[0]);
        // Reads the first angle= number in a block with the invariant culture, so the decimal
        // point parses under any machine locale.
        float Angle(string block) => float.Parse(Regex.Match(block, @"angle=([\d.]+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
        // The ring must have turned by more than 10 in angle during the one-second wait.
        Assert.True(Angle(b[1]) > Angle(b[0]) + 10, b[1]);
        Assert.Contains("pattern: 13 of 25 Medium_01", b[4]);
        Assert.Contains("ring: Medium_01(Clone) segments=4 pieces=32", b[4]);
        Assert.DoesNotContain("Easy_00(Clone)", b[4]);
        Assert.DoesNotContain("ring:", b[6]);
        Assert.Contains("pattern: -1 of 25", b[8]);     // a wrong index leaves the host going
    }

    [Fact]
    public void Job19_LevelsAreBuiltFromTheRingPatternTowerAndShipData()
    {
        using var host = new HostRun();
        // Blocks 2 and 4 are read after the waits that start the two stages of level 1.
        string[] b = host.Screens("wait 3; tap MainMenuUI PlayBtn; wait 4; hold 6 clear; wait 7");
        // Level 1 takes Easy_00 (one ring, 15 border slots, 3 runs) and Easy_01 (two rings, 16 + 13 slots, 5 runs).
        Assert.Contains("rings: 1 borders=15 near=6 tnt=0", b[2]);
        Assert.Contains("rings: 2 borders=29 near=10 tnt=0", b[4]);
        Assert.InRange(Number(b[2], "tower"), 47, 61);
        Assert.InRange(Number(b[4], "tower"), 47, 61);
        Assert.Contains("tank: Ship01", b[2]);            // ship 1000's model in the ship table
        Assert.Matches("\"CurStackTower\": *2", host.Prefs);   // one tower style per stage, in turn
    }

    [Fact]
    public void Job20_VolumeSliderScalerLodLightAndLoadingGlowFollowTheirSources()
    {
        using var host = new HostRun();
        // Blocks: 0 to 2 the loading waits, 3 settings, 4 wait, 5 drag, 6 the right-arrow key, 7
        // resize; "--quality 0" goes to the host as options.
        string[] b = host.Screens("wait 0.7; wait 0.6; wait 2; tap MainMenuUI OnClickSetting; wait 0.5; drag SoundSlider 0.25; " +
            "key right; resize 1080 2340", "--quality", "0");
        var inv = System.Globalization.CultureInfo.InvariantCulture;
        // Block 1 is 1.3 seconds in, and the glow's pulse duration must track the bar as 2 - 1.5 ×
        // bar within 0.02; a bar of 0.4, for example, gives 1.4.
        float bar = float.Parse(Regex.Match(b[1], @"slider: LoadingPanel/slider = ([\d.]+)").Groups[1].Value, inv);
        float pulse = float.Parse(Regex.Match(b[1], @"duration: LoadingPanel/slider/Glow/Pulse = ([\d.]+)").Groups[1].Value, inv);
        Assert.InRange(pulse, 2f - 1.5f * bar - 0.02f, 2f - 1.5f * bar + 0.02f);
        Assert.Contains("slider: SettingPanel/Dialog/SoundSlider = 0.25", b[5]);
        // The right-arrow key moved the slider from 0.25 to 0.375: the screen prints two decimals,
        // 0.38, while the prefs keep 0.375.
        Assert.Contains("slider: SettingPanel/Dialog/SoundSlider = 0.38", b[6]);
        Assert.Contains("uiscale: 0.82", b[7]);
        Assert.Contains("lod: 100", b[7]);
        Assert.Matches(@"light: -?[\d.]+ -?[\d.]+ -?[\d.]+", b[7]);
        Assert.Matches("\"Sound\": *0.375", host.Prefs);
    }

    [Fact]
    public void Job21_ScreenshotWritesAPngUnderTheDataDirAndSharesIt()
    {
        using var host = new HostRun();
        // Block 1 is the screenshot command, and its share line names the file that was written.
        string[] b = host.Screens("wait 2; screenshot");
        Assert.Contains("event: toast ", b[1]);
        string path = Regex.Match(b[1], @"event: share (.*\.png)").Groups[1].Value;
        // Comparing full paths shows that the file sits directly in the data folder and not in a
        // subfolder.
        Assert.Equal(Path.GetFullPath(host.DataDir), Path.GetDirectoryName(path));
        byte[] png = File.ReadAllBytes(path);
        // The first eight bytes must equal the fixed header, and a length over 100 bytes rules out
        // a near-empty file.
        Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, png.Take(8).ToArray());
        Assert.True(png.Length > 100);
    }
}
