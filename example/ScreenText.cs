// The host's part: the screen as text — what a player would see, one fact a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Host;

/// <summary>
/// Gathers "key: value" lines for the current scene into Lines, prints them, and then prints the
/// Java-side events.
/// </summary>
static class ScreenText
{
    /// <summary>
    /// A shared buffer that Print clears first, so it holds one Print's lines at a time.
    /// </summary>
    static readonly List<string> Lines = new List<string>();

    static void Say(string key, object value) => Lines.Add(key + ": " + value);

    /// <summary>
    /// Rounds to two places with a dot, whatever the culture: 0.333 gives "0.33" and 2.5 gives
    /// "2.5", with no trailing zero.
    /// </summary>
    static string N(float f) => Math.Round(f, 2).ToString(CultureInfo.InvariantCulture);

    public static void Print()
    {
        Lines.Clear();
        Say("scene", Scenes.Current);
        Say("time", N(Time.time));
        // If collecting fails, the error goes to Errors.Report and the lines gathered so far still
        // print.
        try
        {
            if (Scenes.Current == Scenes.Loading) Loading();
            else if (Scenes.Current == Scenes.Game) Game();
            else Pattern();
        }
        catch (Exception e) { Errors.Report(e); }
        foreach (var l in Lines) Console.WriteLine(l);
        PrintEvents();
        Console.WriteLine();
    }

    public static void PrintEvents()
    {
        // Runs of the same event print once, with a count (e.g. "event: vibrate x12").
        var events = AndroidActivity.TakeEvents();
        // Only neighbouring repeats merge. [vibrate, vibrate, toast a] prints "vibrate x2" and
        // "toast a", but [a, b, a] prints three lines. TakeEvents empties the list, so each event
        // prints once.
        for (int i = 0; i < events.Count;)
        {
            int n = 1;
            while (i + n < events.Count && events[i + n] == events[i]) n++;
            Console.WriteLine("event: " + events[i] + (n > 1 ? " x" + n : ""));
            i += n;
        }
        Errors.Flush();
    }

    static void Loading()
    {
        // The loading scene prints only the LoadingScreen panel, if found, and the saved totals.
        var ls = UnityEngine.Object.FindObjectOfType(typeof(LoadingScreen)) as LoadingScreen;
        if (ls != null) Panel(ls.gameObject);
        Common();
    }

    static void Game()
    {
        var um = Singleton<UIManager>.Instance;
        Say("ui", UIManager.CurrentUIType);
        // Panels print in this fixed order, and only when active in the hierarchy; a null panel
        // field is skipped.
        foreach (var p in new Component[] { um.uiloading, um.uimenu, um.hudui, um.uicontinue, um.uiresult, um.uicharacter,
                     um.uisetting, um.uicredit, um.uiexit, um.uirate, um.uitips, um.uiblack })
            if (p != null && p.gameObject.activeInHierarchy) Panel(p.gameObject);
        Common();
        Say("score", Singleton<GameManager>.Instance.Score);
        World();
    }

    static void Common()
    {
        Say("coins", SaveData.GetCurCoin());
        Say("level", SaveData.GetCurLevel());
        Say("best", SaveData.GetBestScore());
    }

    /// <summary>The panel and every shown widget under it.</summary>
    static void Panel(GameObject panel)
    {
        Say("panel", panel.name);
        Walk(panel.transform, panel.name);
    }

    static void Walk(Transform t, string path)
    {
        var go = t.gameObject;
        // Objects recorded by Scenes.Button print as "object" lines with their path.
        if (W.Toggles.Contains(go)) Say("object", path);
        foreach (var c in go.GetComponents<Component>())
        {
            // Newlines print as \n, so a label stays on one line, and empty or disabled labels are
            // skipped. Sprites add alpha or fill only below 1, so a half bar prints "Foreground
            // fill=0.5".
            if (c is TextLabel l && l.enabled && l.text.Length > 0) Say("label", path + " = " + l.text.Replace("\n", "\\n"));
            else if (c is SpriteWidget s && s.enabled)
                Say("sprite", path + " = " + s.spriteName + (s.alpha < 1f ? " alpha=" + N(s.alpha) : "")
                              + (s.fillAmount < 1f ? " fill=" + N(s.fillAmount) : ""));
            else if (c is BlackOverlayHolder h && h.enabled && h.mainTexture != null) Say("texture", path + " = " + (h.mainTexture.name.Length > 0 ? h.mainTexture.name : h.mainTexture.GetType().Name));
            else if (c is ProgressSource p) Say("slider", path + " = " + N(p.value));
            else if (c is DurationTween d && t.parent != null && t.parent.GetComponent<ChildDurationAnimator>() != null)
                Say("duration", path + " = " + N(d.duration));
        }
        for (int i = 0; i < t.childCount; i++)
        {
            var child = t.GetChild(i);
            // Only children active themselves are walked, so a hidden object hides its whole
            // subtree. Paths join names with "/".
            if (child.gameObject.activeSelf) Walk(child, path + "/" + child.name);
        }
    }

    /// <summary>What the player sees of the world: stage, tower, rings, balls, ship, music.</summary>
    static void World()
    {
        var ui = UIManager.CurrentUIType;
        // Stage and lane print only while playing or on the failure screen.
        bool playing = ui == UIManager.UIType.GameUI || ui == UIManager.UIType.FailureUI;
        var lpm = Singleton<LevelPatternManager>.Instance;
        // Stage is 1-based: currentPatternNo 0 with subLevelCount 5 prints "1/5", plus " bonus" on
        // a reward level.
        if (playing && lpm.SelectedPatterns != null && lpm.SelectedPatterns.Length > 0 && lpm.subLevelCount > 0)
            Say("stage", (lpm.currentPatternNo + 1) + "/" + lpm.subLevelCount + (lpm.GetCurrentRewardLevel() ? " bonus" : ""));
        var stm = Singleton<StackTowerManager>.Instance;
        if (stm.stackList.Count > 0) Say("tower", stm.stackList.Count);
        if (stm.SlotObj != null && stm.SlotObj.gameObject.activeInHierarchy) Say("slot", "shown");
        var rm = Singleton<RingManager>.Instance;
        int rings = 0, borders = 0, near = 0, tnt = 0, coin = 0, taken = 0;
        // Pieces sit two levels under each ring. TNTPrefab and NearPrefab names are checked first,
        // so such a piece on RewardBorderRing counts as tnt or near, not coin. Other pieces on
        // that ring are coins, and a coin counts as taken when its CoinBonusToggle's DisableObj is
        // active. On other rings only Border_ names count as borders.
        foreach (var ring in rm.GetComponentsInChildren<RingRotator>())
        {
            rings++;
            foreach (Transform holder in ring.transform)
                foreach (Transform piece in holder)
                {
                    if (piece.name.StartsWith("TNTPrefab")) tnt++;
                    else if (piece.name.StartsWith("NearPrefab")) near++;
                    else if (ring.name == "RewardBorderRing")
                    {
                        coin++;
                        var toggle = piece.GetComponentInChildren<CoinBonusToggle>(true);
                        if (toggle != null && toggle.DisableObj != null && toggle.DisableObj.activeSelf) taken++;
                    }
                    else if (piece.name.StartsWith("Border_")) borders++;
                }
        }
        if (playing && rings > 0) Say("lane", Aim.Sight() ? "clear" : "blocked");
        if (rings > 0) Say("rings", rings + " borders=" + borders + " near=" + near + " tnt=" + tnt + " coin=" + coin + " taken=" + taken);
        var bfc = Singleton<BallFireController>.Instance;
        // int.MaxValue prints as "-", so 3 shots of an unlimited count show "3/-".
        if (bfc.ballMaxCounter > 0 && ui == UIManager.UIType.GameUI)
            Say("shots", bfc.counter + "/" + (bfc.ballMaxCounter == int.MaxValue ? "-" : bfc.ballMaxCounter.ToString()));
        var tank = Singleton<PlayerController>.Instance.CurrentTank;
        // "(Clone)" is stripped, and " hidden" is added when TankTra is not active in the
        // hierarchy.
        if (tank != null) Say("tank", tank.name.Replace("(Clone)", "") + (tank.TankTra != null && !tank.TankTra.gameObject.activeInHierarchy ? " hidden" : ""));
        Say("bullet", SaveData.GetCurBullet());
        var bg = Singleton<SoundManager>.Instance.BgSource;
        Say("music", bg.isPlaying && bg.clip != null ? bg.clip.name : "off");
        Say("quality", QualityManager.Quality);
        Say("lod", Shader.globalMaximumLOD);
        // The light direction LightPosSync hands the shaders.
        Vector4 light = Shader.GetGlobalVector("_LightPos");
        // An all-zero vector prints no light line.
        if (light != Vector4.zero) Say("light", N(light.x) + " " + N(light.y) + " " + N(light.z));
        var scaler = UnityEngine.Object.FindObjectOfType(typeof(ScreenRatioScaler)) as ScreenRatioScaler;
        if (scaler != null) Say("uiscale", N(scaler.transform.localScale.x));
    }

    static void Pattern()
    {
        var sp = UnityEngine.Object.FindObjectOfType(typeof(PatternTestSpawner)) as PatternTestSpawner;
        if (sp == null) return;
        // An index outside the array, such as -1 with 40 patterns, prints "-1 of 40" with no name.
        Say("pattern", sp.CurSelectIndex + " of " + sp.SelectedPatterns.Length
                       + (sp.CurSelectIndex >= 0 && sp.CurSelectIndex < sp.SelectedPatterns.Length ? " " + sp.SelectedPatterns[sp.CurSelectIndex].name : ""));
        foreach (var ring in sp.GetComponentsInChildren<RingRotator>())
        {
            int pieces = 0;
            foreach (Transform holder in ring.transform) pieces += holder.childCount;
            Say("ring", ring.name + " segments=" + ring.transform.childCount + " pieces=" + pieces + " angle=" + N(ring.transform.localEulerAngles.y));
        }
    }
}
