// The host's part: the console program that does what the Unity player does — builds the scenes, runs frames, and
// turns typed commands into the player's touches and keys, printing the screen as text after each.
//
// Usage: Host [--data DIR] [--low-memory] [--seed N] [--quality N] [--video ready|unready|skip]
//   --data DIR     where PlayerPrefs live (DIR/PlayerPrefs.json, plain JSON: edit it between runs, e.g. to move
//                  the saved days or level); default $GAME_DATA, else <temp>/game-save
//   --low-memory   a weak device (EngineHost.LowMemoryDevice; or $GAME_LOW_MEMORY=1): no effects, low-detail prefabs,
//                  5-11 hits a stage, no bonus stages, sound, music and vibration off
//   --seed N       Random.seed at start-up (the game reseeds each level from the level and the clock's second)
//   --quality N    the device's quality level (QualitySettings, default 2), which sets the shader LOD
//   --video ...    rewarded videos ready (default), unready, or skipped by the player
//   Assets/ is found by walking up from the program (then from the working directory) to the folder holding
//   Assets/Resources, or taken from $GAME_ASSETS.
//
// Commands, one a line (blank lines and lines starting with # are ignored):
//   wait S               run frames for S seconds (60 frames a second)
//   hold S [X Y]         hold the touch down for S seconds at the fire point (mid-screen, a third up) or at screen
//                        point X Y, then release
//   hold S clear         the same as a player watching the rings: the touch is down only on frames when no ring border
//                        will be on the fire line by the time a ball gets there (near-miss and TNT pieces may be hit)
//   tap OBJ METHOD [ARG] what a wired button does: SendMessage(METHOD, ARG) to the GameObject named OBJ, e.g.
//                        tap MainMenuUI PlayBtn / tap Player03 OnClickItem.
//                        OBJ may be a button's path as printed (GameOverUI/ContinueObj): then the button must be shown
//                        and the message goes to the nearest object up the path with that handler (the panel).
//                        ARG is converted to the handler's parameter type. Refused when OBJ is not shown.
//   key NAME             press a key for one frame (escape, left, right, up, down, or a KeyCode name); the UI camera
//                        sends an arrow to the last object pressed (drag SoundSlider 0.5, then key right)
//   drag OBJ F           touch the slider OBJ, drag to F (0..1) along its bar and let go (NGUI press/drag events)
//   video ready|unready|skip     rewarded videos: ready, not ready, or ready but skipped by the player; a video that
//                                becomes ready is reported (Platform.VideoAdsReadyCallBack)
//   interstitial ready|unready   interstitial ads ready or not
//   focus off|on         the app is left / returned to (OnApplicationFocus and OnApplicationPause to every behaviour)
//   resize W H           the screen changes size (then one frame)
//   scene N|pattern      Application.LoadLevelAsync(N), then one frame; pattern = 2, the ring pattern test scene
//   set OBJ FIELD VALUE  an inspector edit: a field of a behaviour on OBJ (e.g. set PatternTestSpawner CurSelectIndex 3)
//   screenshot           what a share button would do: Platform.TakeScreenshot, then Platform.ShareImage of its file
//   show                 print the screen only
//   quit                 EngineHost.Shutdown (OnApplicationQuit, PlayerPrefs saved) and exit; end of input does the same
//
// After each command: "> COMMAND", then the screen, one fact a line, a blank line ending the block:
//   scene: N / time: SECONDS / ui: UIManager.CurrentUIType
//   panel: NAME for each shown panel (UIManager's, in a fixed order), followed by what is shown under it, in hierarchy
//   order, PATH being panel/child/...: "label: PATH = TEXT" (enabled, non-empty; newlines as \n), "sprite: PATH = NAME
//   [alpha=A] [fill=F]" (enabled), "texture: PATH = NAME", "slider: PATH = VALUE", "duration: PATH = SECONDS" and
//   "object: PATH" (a panel's shown/hidden objects and buttons, while shown)
//   coins, level, best (saved), score (GameManager.Score); while playing: stage: I/N [bonus], tower: PIECES,
//   lane: clear|blocked (the fire line now), rings: N borders= near= tnt= coin= taken=, shots: FIRED/MAX (- = no limit);
//   slot: shown, tank: MODEL [hidden], bullet, music: CLIP|off, quality, lod, light, uiscale
//   In the pattern scene: pattern: INDEX of COUNT NAME, ring: NAME segments= pieces= angle=
//   event: ... for each platform event since the last block (repeats as "event: vibrate x12"), then error: ... for
//   each exception the game threw and each command the host could not carry out.
//   At the end: "quit" and the events of the shutdown.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Host;

static class Program
{
    static int Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        string data = Environment.GetEnvironmentVariable("GAME_DATA");
        bool lowMemory = Environment.GetEnvironmentVariable("GAME_LOW_MEMORY") == "1";
        int? seed = null;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--data": data = args[++i]; break;
                case "--low-memory": lowMemory = true; break;
                case "--seed": seed = int.Parse(args[++i]); break;
                case "--quality": QualitySettings.SetQualityLevel(int.Parse(args[++i])); break;
                case "--video": Video(args[++i]); break;
                default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
            }
        }
        data = System.IO.Path.GetFullPath(data ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-save"));
        Directory.CreateDirectory(data);
        string assets = FindAssets();
        if (assets == null)
        {
            Console.Error.WriteLine("no Assets/Resources above " + AppContext.BaseDirectory + " or the working directory (set GAME_ASSETS)");
            return 2;
        }
        EngineHost.DataPath = assets;
        EngineHost.PersistentDataPath = data;
        EngineHost.LowMemoryDevice = lowMemory;
        if (seed.HasValue) UnityEngine.Random.seed = seed.Value;
        EngineHost.SceneLoader = Scenes.Build;
        Errors.Hook();
        Guard(() => EngineHost.BuildScene(() => Scenes.Build(Scenes.Loading)));

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            bool quit = false;
            Guard(() => quit = Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)));
            quit |= EngineHost.QuitRequested;
            if (quit) break;
            ScreenText.Print();
        }
        Guard(EngineHost.Shutdown);
        Console.WriteLine("quit");
        ScreenText.PrintEvents();
        return 0;
    }

    static void Guard(Action a)
    {
        try { a(); }
        catch (Exception e) { Errors.Report(e); }
    }

    static string FindAssets()
    {
        string env = Environment.GetEnvironmentVariable("GAME_ASSETS");
        if (!string.IsNullOrEmpty(env)) return System.IO.Path.GetFullPath(env);
        foreach (var start in new[] { AppContext.BaseDirectory, Environment.CurrentDirectory })
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                if (Directory.Exists(System.IO.Path.Combine(dir.FullName, "Assets", "Resources")))
                    return System.IO.Path.Combine(dir.FullName, "Assets");
        return null;
    }

    /// <summary>Runs one command; true to quit.</summary>
    static bool Run(string[] a)
    {
        string cmd = a[0].ToLowerInvariant();
        switch (cmd)
        {
            case "wait":
                Frames(F(a[1]));
                break;
            case "hold":
                bool aim = a.Length == 3 && a[2] == "clear";
                EngineHost.MousePosition = a.Length >= 4 ? new Vector3(F(a[2]), F(a[3]), 0f) : FirePoint();
                EngineHost.MouseHeld = true;
                try { Frames(F(a[1]), aim); }
                finally { EngineHost.MouseHeld = false; }
                break;
            case "tap":
                Player.Tap(a[1], a[2], a.Length > 3 ? string.Join(" ", a.Skip(3)) : null);
                break;
            case "key":
                EngineHost.PressKey(Player.Key(a[1]));
                EngineHost.Step();
                break;
            case "drag":
                Player.Drag(a[1], F(a[2]));
                break;
            case "video":
                Video(a[1]);
                break;
            case "interstitial":
                AndroidActivity.InterstitialReady = a[1] == "ready";
                break;
            case "focus":
                EngineHost.SetFocus(a[1] == "on");
                break;
            case "resize":
                EngineHost.SetScreenSize(int.Parse(a[1]), int.Parse(a[2]));
                EngineHost.Step();
                break;
            case "scene":
                Application.LoadLevelAsync(a[1] == "pattern" ? Scenes.Pattern : int.Parse(a[1]));
                EngineHost.Step();
                break;
            case "set":
                Player.SetField(a[1], a[2], string.Join(" ", a.Skip(3)));
                break;
            case "screenshot":
                Player.Screenshot();
                break;
            case "show":
                break;
            case "quit":
                return true;
            default:
                Errors.Say("unknown command " + a[0]);
                break;
        }
        return false;
    }

    static void Video(string state)
    {
        bool wasReady = AndroidActivity.VideoReady;
        AndroidActivity.VideoReady = state != "unready";
        AndroidActivity.VideoSkipped = state == "skip";
        // A video that has just loaded is reported by the Java side, as its ad loader does.
        if (!wasReady && AndroidActivity.VideoReady) AndroidActivity.UnitySendMessage("Platform", "VideoAdsReadyCallBack", "reward");
    }

    /// <summary>Runs frames one by one, stopping early when the game asks to quit; with aim, the touch is
    /// down only on frames when the fire line is clear.</summary>
    static void Frames(float seconds, bool aim = false)
    {
        int n = Mathf.RoundToInt(seconds * 60f);
        for (int i = 0; i < n && !EngineHost.QuitRequested; i++)
        {
            if (aim) EngineHost.MouseHeld = Aim.Clear();
            EngineHost.Step();
        }
    }

    /// <summary>Where the player holds to fire: the middle of the screen, a third up (clear of the HUD).</summary>
    static Vector3 FirePoint() => new Vector3(Screen.width * 0.5f, Screen.height * 0.35f, 0f);

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
}
