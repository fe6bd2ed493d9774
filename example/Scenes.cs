// The host's part: the game's three scenes, built in code as Unity would load them from scene files.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Host.W;

namespace Host;

/// <summary>
/// Builds each scene's objects in code. Build is the only public entry point; it reaches the rest
/// through BuildLoading, BuildGame or BuildPattern.
/// </summary>
static class Scenes
{
    /// <summary>
    /// Current starts at -1 before any Build. ScreenText.Print treats any value other than Loading
    /// or Game as the pattern scene, so at -1 it calls Pattern(), finds no PatternTestSpawner and
    /// prints only scene and time.
    /// </summary>
    public const int Loading = 0, Game = 1, Pattern = 2;
    public static int Current = -1;

    /// <summary>EngineHost.SceneLoader: runs inside EngineHost.BuildScene, so Awake follows the whole build.</summary>
    public static void Build(int index)
    {
        // Current is set before the scene is built. Toggles is emptied so the button objects
        // recorded for the previous scene do not carry over, since ScreenText.Walk prints an
        // "object" line for every object still in Toggles.
        Current = index;
        Toggles.Clear();
        // Only 0 and 1 are tested, so 2, and any other index such as 7, builds the pattern test
        // scene.
        if (index == Loading) BuildLoading();
        else if (index == Game) BuildGame();
        else BuildPattern();
    }

    // ---------------------------------------------------------------- scene 0: loading
    static void BuildLoading()
    {
        // The Java side talks to the object named "Platform"; Platform.Awake keeps it across scenes.
        if (GameObject.FindObjectOfType(typeof(Platform)) == null) Comp<Platform>(Node("Platform"));
        // The loading scene gets its own UIRoot and camera; BuildUI makes another pair under a new
        // UIRoot for the game scene.
        UICamera(Node("UIRoot"));
        var screen = Node("LoadingScreen");
        Make<LoadingScreen>(screen, "slider");
        // Get reads back the slider field that Make filled on LoadingScreen, and the bar gets its
        // foreground with value 0, so it starts empty.
        SliderParts(Get<ProgressSlider>(screen.GetComponent<LoadingScreen>(), "slider"), 0f);
    }

    /// <summary>The UI camera (NGUI's UICamera) on the UI layer, a little in front of the widgets.</summary>
    static void UICamera(GameObject root)
    {
        // The camera is a child of the given root, so each UIRoot owns its own camera.
        var cam = Node("UICamera", root);
        cam.layer = UILayer;
        cam.transform.localPosition = new Vector3(0f, 0f, -100f);
        var c = Comp<Camera>(cam);
        c.orthographic = true;                       // one unit a pixel
        // Orthographic size is half the view height in world units. On a 1080-pixel-high screen it
        // is 540, so the view spans 1080 units, one per pixel. Screen.height is read once, at
        // build time.
        c.orthographicSize = Screen.height / 2f;
        Comp<ScreenResizeNotifier>(cam);
    }

    /// <summary>
    /// Shared by UICamera and the TipsPanel collider, so both sit on the same layer.
    /// </summary>
    const int UILayer = 5;

    /// <summary>A bar's foreground widget (the fill the bar shows), 400 wide.</summary>
    static void SliderParts(ProgressSlider slider, float value)
    {
        // The foreground is a child named Foreground, 400 by 30, whose sprite name is set here.
        // BuildUI's default-name pass therefore leaves it as is.
        var fg = Comp<SpriteWidget>(Node("Foreground", slider.gameObject));
        fg.SetDimensions(400, 30);
        fg.spriteName = "Foreground";
        // mFG and mValue are named by string, so renaming them in ProgressSlider still compiles
        // and only fails here. The value is 0 for the loading bars and 1 for the volume slider.
        Set(slider, "mFG", fg);
        Set(slider, "mValue", value);
    }

    // ---------------------------------------------------------------- scene 1: the game
    static void BuildGame()
    {
        // Templates has no parent and starts inactive. The FireBall and StackPiece built under it
        // stay out of play and serve as objects to copy.
        var templates = Node("Templates", (Transform)null, false);   // prefab fields: inactive scene templates

        var gm = Comp<GameManager>(Node("GameManager"));
        // The same two flags are set true in the pattern scene, where PatternTestSpawner reads
        // them.
        gm.Is_NearMiss = true;
        gm.Is_TNT = true;

        Comp<AnimationCurves>(Node("AnimationCurves"));
        Comp<LightPosSync>(Node("Directional Light")).transform.localEulerAngles = new Vector3(50f, -30f, 0f);

        // The main camera (CameraManager moves it) and the camera the fail effect switches on.
        var mainCam = Node("Main Camera");
        // The MainCamera tag is what Unity's Camera.main looks for.
        mainCam.tag = "MainCamera";
        Comp<Camera>(mainCam);
        Comp<CameraManager>(mainCam);
        var failCam = Node("FailCamera");
        Comp<Camera>(failCam).enabled = false;
        Comp<CameraController>(failCam);

        var player = Node("Player");
        Make<PlayerController>(player, "LookTra");

        BuildSound();
        BuildBallFire(templates);
        BuildEffects();
        BuildTower(templates);

        var lpm = Comp<LevelPatternManager>(Node("LevelPatternManager"));
        // Call finds the method by its name, so a rename of InitPatterns compiles but fails here.
        // Per Build's summary, no Awake has run yet when it is called.
        Call(lpm, "InitPatterns");                      // the editor's [ContextMenu], run before the scene was saved

        Comp<RingManager>(Node("RingManager"));
        Comp<BaseManager>(Node("BaseManager"));

        // The names in the string are the fields Make fills. Wormhole and Gateway are used right
        // below, so they must be in the list.
        var gate = Make<GatewayController>(Node("Gateway"), "Wormhole GatewayBegin Gateway StartScene StartHideScene CloudEffect");
        gate.Wormhole.SetActive(false);
        gate.Gateway.SetActive(false);

        var cele = Make<CelebrationEffects>(Node("CelebrationEffects"), "GoldFallEffect UnlockEffect");
        // Two blank materials, in the order GoldFall, then Unlock.
        cele.ParticleMats = List(Art.Blank<Material>("GoldFall"), Art.Blank<Material>("Unlock"));
        // Both celebration effects start hidden.
        cele.GoldFallEffect.gameObject.SetActive(false);
        cele.UnlockEffect.gameObject.SetActive(false);

        // The UI is built last in the game scene.
        BuildUI();
    }

    static void BuildSound()
    {
        // Every source is a child of SoundManager and is stored in the SoundManager field of the
        // same name. The names in the array must therefore match those fields exactly.
        var go = Node("SoundManager");
        var sm = Comp<SoundManager>(go);
        sm.perfectClips = Art.Clip("perfect", 0.3f);
        sm.BonusClips = Art.Clip("bonus", 0.5f);
        sm.bgm_main = Art.Clip("bgm_main", 120f);
        sm.bgm_game = Art.Clip("bgm_game", 120f);
        sm.bgm_game1 = Art.Clip("bgm_game1", 120f);
        foreach (var name in new[] { "BgSource", "FireSource", "bonusSource", "button", "coinget", "slot", "Failure",
                     "Success", "bomb", "unlock", "hitBorder", "Gather", "BigShoot", "CoinRain" })
        {
            var src = Comp<AudioSource>(Node(name, go));
            src.playOnAwake = false;   // as in the scene: SoundManager alone plays them
            // BgSource gets no clip and only loops, because the music clips sit in the bgm_
            // fields. Of the rest, slot, Gather and CoinRain get 3 as Art.Clip's second argument
            // and every other source 0.5.
            if (name != "BgSource") src.clip = Art.Clip(name, name == "slot" || name == "Gather" || name == "CoinRain" ? 3f : 0.5f);
            else src.loop = true;
            Set(sm, name, src);
        }
    }

    static void BuildBallFire(GameObject templates)
    {
        var bfc = Comp<BallFireController>(Node("BallFireController"));
        // The ball prefab: a FireBall with one BulletController per bullet of the table, and the low-detail ball.
        var ball = Node("FireBall", templates);
        // A trigger sphere of radius 0.15 plus a kinematic Rigidbody lets the ball raise Unity
        // trigger events without physics moving it.
        var sphere = Comp<SphereCollider>(ball);
        sphere.radius = 0.15f;
        sphere.isTrigger = true;
        Comp<Rigidbody>(ball).isKinematic = true;
        var fb = Comp<FireBall>(ball);
        // One child per entry of ConfigData's bullet list, numbered from 1. With three entries the
        // children are Bullet1 to Bullet3, and BulletList index i holds Bullet(i+1).
        int bullets = ConfigData.GetBulletDataList().Count;
        for (int i = 0; i < bullets; i++)
        {
            var b = Node("Bullet" + (i + 1), ball);
            var bc = Comp<BulletController>(b);
            // Each bullet gets exactly one particle system per effect kind, each held in a
            // single-element array.
            bc.NormalEffects = new[] { Comp<ParticleSystem>(Node("Normal", b)) };
            bc.AutoEffects = new[] { Comp<ParticleSystem>(Node("Auto", b)) };
            bc.BestAutoEffects = new[] { Comp<ParticleSystem>(Node("BestAuto", b)) };
            fb.BulletList.Add(bc);
        }
        // BulletLow is a plain child with no components.
        fb.BulletLow = Node("BulletLow", ball);
        bfc.BallPrefab = ball;
    }

    static void BuildEffects()
    {
        var go = Node("BallEffectManager");
        var bem = Make<BallEffectManager>(go, "EffectTrailing RewardBaseEffect TNT_Explode_effect Fail_Effect BigShootEffect " +
                                              "ShortBigShootEffect slotLeftEffect slotRightEffect slotBonusEffect");
        // RewardBaseEffect's object also gets a ParticleSystemRenderer.
        Comp<ParticleSystemRenderer>(bem.RewardBaseEffect.gameObject);
        // Fail_Effect is a GameObject, not a component. It takes the Animator directly, is left
        // out of the Component array below, and is hidden on its own.
        Comp<Animator>(bem.Fail_Effect);
        foreach (var e in new Component[] { bem.EffectTrailing, bem.RewardBaseEffect, bem.TNT_Explode_effect, bem.BigShootEffect,
                     bem.ShortBigShootEffect, bem.slotLeftEffect, bem.slotRightEffect, bem.slotBonusEffect })
            e.gameObject.SetActive(false);
        bem.Fail_Effect.SetActive(false);
        // The pool templates the Init methods clone.
        var hit = Path(go, "HitBaseParticle/HitParticle00");
        Comp<ParticleSystem>(hit);
        Comp<ParticleSystemRenderer>(hit);
        var glow = Node("Glow", hit);
        Comp<ParticleSystem>(glow);
        Comp<ParticleSystemRenderer>(glow);
        Effects.BulletParticle(Path(go, "BulletParticles/BulletParticle00"));
        Comp<ParticleSystem>(Path(go, "BorderExplode/Border_Baozha00"));
        Comp<CoinPickup>(Path(go, "Coins/Gold_Coins00"));
        Effects.BulletParticle(Path(go, "BulletFireParticles/cannon_bullet00"));
    }

    static void BuildTower(GameObject templates)
    {
        var go = Node("StackTowerManager");
        var stm = Comp<StackTowerManager>(go);
        // The stack piece lives under Templates, inactive, with its own spawner component.
        stm.StackPrefab = Node("StackPiece", templates);
        Comp<StackPrefabSpawner>(stm.StackPrefab);
        stm.ParentAnimation = Comp<AnimationTool>(Node("TowerParent", go));

        // Engine and slot machine stand beside the tower (their local positions are world positions).
        var engine = Node("EngineSpawner");
        // TowerInAnima animates TowerShowEffect, and both that effect and EngineSpawner start
        // inactive.
        stm.StackEngineSp = Make<EngineSpawner>(engine, "TowerShowEffect");
        stm.StackEngineSp.TowerInAnima = Comp<AnimationTool>(stm.StackEngineSp.TowerShowEffect);
        stm.StackEngineSp.TowerShowEffect.SetActive(false);
        engine.SetActive(false);

        var slot = Node("SlotMachine");
        var sm = stm.SlotObj = Make<SlotMachine>(slot, "LeftEffectTra RightEffectTra BonusTra");
        // Range(1, 3) yields 1, 2, 3, so SlotLines holds Line1 to Line3 in that order.
        sm.SlotLines = Enumerable.Range(1, 3).Select(i => Node("Line" + i, slot).transform).ToArray();
        // The slot machine starts hidden; ScreenText prints "slot: shown" only while it is active.
        slot.SetActive(false);

        // As with InitPatterns, the method is found by name and runs before any Awake.
        Call(stm, "InitStackList");                     // the editor's [ContextMenu]
    }

    // ---------------------------------------------------------------- the UI root and its panels
    static void BuildUI()
    {
        // A second UIRoot, separate from the loading scene's. It carries ShaderQualityLod and
        // UIManager, and UICamera puts its camera under it.
        var root = Node("UIRoot");
        Comp<ShaderQualityLod>(root);
        UICamera(root);
        // Every panel hangs under Scaler, and ScreenText reports its x scale as uiscale.
        var ui = Node("Scaler", root);
        Comp<ScreenRatioScaler>(ui);
        var um = Comp<UIManager>(root);

        var loading = Node("LoadingPanel", ui);
        um.uiloading = Make<LoadingPanel>(loading, "slider");
        SliderParts(um.uiloading.slider, 0f);
        // A glow whose pulse follows the bar (ChildDurationAnimator on the bar's onChange).
        var glow = Node("Glow", um.uiloading.slider.gameObject);
        // Pulse is a 2-second AlphaTween under the glow. ScreenText prints the duration of exactly
        // such tweens, those whose parent holds a ChildDurationAnimator, and the 0.3 s pass at the
        // end leaves 2 unchanged.
        var cda = Comp<ChildDurationAnimator>(glow);
        Comp<AlphaTween>(Node("Pulse", glow)).duration = 2f;
        EventDelegate.Add(um.uiloading.slider.onChange, cda.SetDurationToCurrentProgress);

        // The false argument makes each panel start inactive, and ScreenText lists only panels
        // active in the hierarchy.
        um.uimenu = Menu(Node("MainMenuUI", ui, false));
        um.hudui = Hud(Node("GameHud", ui, false));
        um.uicontinue = Make<GameOverUI>(Node("GameOverUI", ui, false), "ScoreLabel BestScoreLabel CircleObj CircleObj/CircleSp ContinueObj RestartObj");
        // Button only records the object, so it prints as an "object" line. The same holds for
        // every Button call below.
        Button(um.uicontinue, "BackBtn");
        um.uiresult = Make<ResultPanel>(Node("ResultPanel", ui, false),
            "ScoreLabel LevelLabel CoinLabel CoinVideoBtn ShipOfferObj ShipOfferObj/ShipIcon ShipOfferObj/ShipNameLabel " +
            "ShipOfferObj/ShipVideoBtn ShipOfferObj/ShipBuyBtn");
        Button(um.uiresult, "NextBtn"); Button(um.uiresult, "BackBtn");
        um.uicharacter = Shop(Node("ShipSelectPanel", ui, false));
        um.uisetting = Make<SettingPanel>(Node("SettingPanel", ui, false),
            ":alphaTween Dialog:scaleTween Dialog/MusicSp Dialog/MusicSp/MusicLabel Dialog/SoundSp Dialog/SoundSp/SoundLabel " +
            "Dialog/VibrateSp Dialog/VibrateSp/VibrateLabel Dialog/NotificationSp Dialog/NotificationSp/NotificationLabel");
        // The volume slider is not in SettingPanel's field list. It is made here, starts full at 1
        // and gets a SoundVolumeBinding.
        var volume = Comp<ProgressSlider>(Path(um.uisetting.gameObject, "Dialog/SoundSlider"));
        SliderParts(volume, 1f);
        Comp<SoundVolumeBinding>(volume.gameObject);
        foreach (var b in new[] { "CreditBtn", "CloseBtn" }) Button(um.uisetting, "Dialog/" + b);

        um.uicredit = Make<CreditPanel>(Node("CreditPanel", ui, false), ":AlphaAnima");
        Button(um.uicredit, "CloseBtn");
        um.uiexit = Make<ExitPanel>(Node("ExitPanel", ui, false), ":alphaTween Dialog:scaleTween");
        Button(um.uiexit, "Dialog/OkBtn"); Button(um.uiexit, "Dialog/CancelBtn");
        um.uirate = Make<RateDialog>(Node("RateDialog", ui, false), ":alphaTween Step0:scale0Tween Step1:scale1Tween");
        Button(um.uirate, "Step0/YeahBtn"); Button(um.uirate, "Step0/NotReallyBtn");
        Button(um.uirate, "Step1/RateBtn"); Button(um.uirate, "Step1/CancelBtn");
        um.uitips = Make<TipsPanel>(Node("TipsPanel", ui, false), "BounsTimeObj BounsTimeObj:BounsTimeAnima ColliderObj");
        Comp<SpriteWidget>(um.uitips.BounsTimeObj).spriteName = "Bonus_Time";
        um.uitips.ColliderObj.layer = UILayer;     // a touch on it is over the UI: no ball fires
        // At one unit per pixel, the 4000 by 4000 box covers the whole screen.
        Comp<BoxCollider>(um.uitips.ColliderObj).size = new Vector3(4000f, 4000f, 1f);
        um.uitips.BounsTimeObj.SetActive(false);
        // Both tips objects start hidden, and the collider blocks touches only while shown.
        um.uitips.ColliderObj.SetActive(false);

        var black = Node("BlackTransition", ui, false);
        um.uiblack = Make<BlackTransitionController>(black, "AlphaAnima BlackTexture");
        um.uiblack.BlackTexture.material = Art.Blank<Material>("BlackWipe");
        // Like the tips collider, the wipe is 4000 by 4000 so it covers the screen.
        um.uiblack.BlackTexture.SetDimensions(4000, 4000);
        Comp<SpriteWidget>(um.uiblack.AlphaAnima.gameObject).spriteName = "Black";

        // Sprites show their own object's name until the game sets one; tweens run 0.3 s.
        foreach (var s in ui.GetComponentsInChildren<SpriteWidget>(true))
            if (string.IsNullOrEmpty(s.spriteName)) s.spriteName = s.name;
        foreach (var t in ui.GetComponentsInChildren<DurationTween>(true))
            if (t.duration == 1f) t.duration = 0.3f;
    }

    /// <summary>A button object: its clicks go to the panel's handler (tap PANEL METHOD).</summary>
    static void Button(Component panel, string path) => Toggles.Add(Path(panel.gameObject, path));

    static MainMenuUI Menu(GameObject go)
    {
        var m = Make<MainMenuUI>(go,
            "Coin:CoinScaleAnima Coin/DiamondLabel LevelObj LevelObj/NextlevelLabel LevelObj/BestLabel LogoObj " +
            "CharacterObj CharacterObj/TipsFlag SettingObj BounsObj BounsObj/BounsTips StarsEffect " +
            "PopBounsObj PopBounsObj:alphaTween PopBounsObj:scaleTween PopBounsObj/TitleSp PopBounsObj/DesLabel " +
            "PopBounsObj/Des1Label PopBounsObj/CoinRewardLabel PopBounsObj/reserveBtn PopBounsObj/GetNowBtn " +
            "PopBounsObj/ClaimBtn PopBounsObj/ClaimedBtn PopBounsObj/popCloseObj");
        Comp<SpriteWidget>(m.LogoObj);
        Comp<ParticleSystem>(m.StarsEffect);
        Button(m, "PlayBtn");
        // The bonus popup starts hidden.
        m.PopBounsObj.SetActive(false);
        return m;
    }

    static GameHud Hud(GameObject go)
    {
        var h = Make<GameHud>(go,
            "levelnamelabel scorelabel scorelabel:ScoreScaleAnima Coin:CoinScaleAnima Coin/DiamondLabel " +
            "BestTipsSp BestTipsSp:BestTipsAlpha BestTipsSp:BestScaleAnima ProgressSp ProgressSp/gridPar " +
            "ProgressSp/startPoint ProgressSp/SelectPointTra ProgressSp/SelectPointTra/SelectLabel " +
            "PowerBtn PowerBtn:PowerAnima PowerBtn/PowerLabel");
        // The best-score tip starts hidden.
        h.BestTipsSp.gameObject.SetActive(false);
        // Near-miss popups: fade, rise and a "+score" label each.
        var labels = new List<TextLabel>(); var alphas = new List<AlphaTween>(); var moves = new List<PositionTween>();
        // Three popups, NearMiss0 to NearMiss2, each rising to local (0, 60, 0). Entry i of all
        // three arrays belongs to NearMiss{i}.
        for (int i = 0; i < 3; i++)
        {
            var pop = Node("NearMiss" + i, go);
            alphas.Add(Comp<AlphaTween>(pop));
            var move = Comp<PositionTween>(pop);
            move.to = new Vector3(0f, 60f, 0f);
            moves.Add(move);
            labels.Add(Comp<TextLabel>(Node("ScoreLabel", pop)));
            pop.SetActive(false);
        }
        h.NearMissScoreLabel = labels.ToArray(); h.NearAlpha = alphas.ToArray(); h.PosAnima = moves.ToArray();
        // The stage dots: one template the HUD clones per stage.
        var point = Make<LevelProgressController>(Node("Point0", h.gridPar.gameObject), "PointSp FinishSp");
        h.Pointlist.Add(point);
        // The power bar: eight pips on the fire button.
        for (int i = 0; i < 8; i++)
        {
            var pip = Node("Pip" + i, h.PowerBtn.gameObject, false);
            Comp<SpriteWidget>(pip).spriteName = "Power_Pip";
            h.PowerItemLists.Add(pip);
        }
        return h;
    }

    static ShipSelectPanel Shop(GameObject go)
    {
        var s = Make<ShipSelectPanel>(go,
            "DiamondLabel SkinPageTips BulletPageTips SkinPageObj SkinPageObj/PlayerItem SkinPageObj/ParentScrollView " +
            "SkinPageObj/ParentScrollView:scrollView SkinPageObj/ParentScrollView/ParentGrid SkinPageObj/scrollbar " +
            "SkinPageObj/NameLabel SkinPageObj/decLabel SkinPageObj/FreeUseLabel SkinPageObj/SkinSelectLabel SkinPageObj/NewFlag " +
            "SkinPageObj/BuyBtn SkinPageObj/BuyBtn/StartLabel SkinPageObj/BuyBtn/CoinFlag SkinPageObj/BuyBtn/CoinFlag/CoinLabel " +
            "BulletPageObj BulletPageObj/BulletScroll/BulletParentGrid BulletPageObj/BulletdecLabel BulletPageObj/BulletSelectLabel " +
            "BulletPageObj/BulletNewFlag BulletPageObj/BulletBuyBtn BulletPageObj/BulletBuyBtn/BulletStartLabel " +
            "BulletPageObj/BulletBuyBtn/BulletCoinFlag BulletPageObj/BulletBuyBtn/BulletCoinFlag/BulletCoinLabel");
        Wire(s.PlayerItem, ":ModelPic LockSp :UnlockAnima");
        // One entry each for the ship and bullet lists, both with the same four fields.
        s.CharacterList.Add(Make<ShipSelectItem>(Node("Player00", s.ParentGrid.gameObject), "PlayerIcon LockFlag SelectFlag TipsFlag"));
        s.BulletList.Add(Make<BulletSlotView>(Node("bullet00", s.BulletParentGrid.gameObject), "PlayerIcon LockFlag SelectFlag TipsFlag"));
        foreach (var b in new[] { "CloseBtn", "SkinPageBtn", "BulletPageBtn" }) Button(s, b);
        // The bullet page starts hidden, so only the skin page shows at first.
        s.BulletPageObj.SetActive(false);
        return s;
    }

    // ---------------------------------------------------------------- scene 2: ring pattern test
    static void BuildPattern()
    {
        // PatternTestSpawner reads GameManager's Is_NearMiss / Is_TNT; the manager itself stays disabled here.
        var gm = Comp<GameManager>(Node("GameManager"));
        gm.Is_NearMiss = true;
        gm.Is_TNT = true;
        // Disabled, so Unity skips its Update calls; its Awake still runs.
        gm.enabled = false;
        var cam = Node("Main Camera");
        cam.tag = "MainCamera";
        Comp<Camera>(cam);
        var spawner = Comp<PatternTestSpawner>(Node("PatternTestSpawner"));
        // The inspector list: every ring pattern, Easy to Expert.
        var all = new List<PresetPattern>();
        foreach (var level in new[] { "Easy", "Medium", "Hard", "Expert" })
        {
            // Patterns are read from prefab files on disk under
            // Application.dataPath/Resources/Data/Ring/<level>. The four levels are appended in
            // order, Easy first.
            var paths = ResourceFileUtility.GetFilePathNamePathsDic(Application.dataPath + "/Resources/Data/Ring/" + level, new[] { "prefab" });
            all.AddRange(ResourceFileUtility.GetFileNameGameObjDic(paths).Values.Select(o => o.GetComponent<PresetPattern>()));
        }
        spawner.SelectedPatterns = all.ToArray();
    }
}
