/*
 * Pools FireBall objects and fires them from the current tank in one of several per-frame modes:
 * held-mouse manual fire, a short power-gather pause, automatic fever fire, and a timed show
 * sequence. Update calls whichever handler is stored in thisUpdate, and each public entry point
 * swaps that handler, so the active mode is whatever was assigned last. Firing takes a ball from
 * the front of EnableBallLists and appends it to DisableBallLists, and ReceiveBall, registered as
 * each ball's callback, moves it back. counter tracks balls fired against the ballMaxCounter limit
 * set by Reset, while barCounter fills a power bar that unlocks the gather-then-fever sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BallFireController : Singleton<BallFireController> {

    private delegate void FrameUpdateHandler();

    /// <summary>
    /// Null means Update does nothing, which is how StopInput, UpdatePowerGather and
    /// ActivateFireBtn with continueBall halt firing.
    /// </summary>
    private BallFireController.FrameUpdateHandler thisUpdate;

    /// <summary>
    /// Power-bar fill, raised by AddBarCounter and reset to 0 by ClearFirePower and
    /// StartPowerGather; FireBtnClick needs it at PowerMaxCounter (8) or more.
    /// </summary>
    private int barCounter;

	/// <summary>
	/// Interval between shots in frames, because the timers drop by 1 each frame; manual fire
	/// shrinks it per shot, and fever fire fixes it at FeverModeRate.
	/// </summary>
	private float fireRateDecrease;

	/// <summary>
	/// Frame countdown to the next manual or fever shot; a shot fires once it reaches 0 or below.
	/// </summary>
	private float timer;

	public GameObject BallPrefab;

	/// <summary>
	/// Balls fired so far; manual and fever shots check it against ballMaxCounter, show shots do
	/// not.
	/// </summary>
	public int counter;
	public int ballMaxCounter;

	/// <summary>
	/// Consecutive-shot count passed to each fired ball; fever mode also uses it to count toward
	/// FireBallMaxNum, and ShowBulletRoutine overwrites it with fixed values.
	/// </summary>
	private int perfectCount;

    public List<FireBall> EnableBallLists = new List<FireBall>();
	public List<FireBall> DisableBallLists = new List<FireBall>();

	private int PowerMaxCounter = 8;

	private float powerGatherTimer;

    /// <summary>
    /// True on reward levels; selects the slower rates in StartInput and is passed to every Fire
    /// call.
    /// </summary>
    private bool rewardBallflag;


    private float defaultFireRate = 5f;

    private float MinFireRate = 3f;

    private float FeverModeRate = 4f;


    private int FireBallMaxNum;


    /// <summary>
    /// Effect index forwarded to FireShow; -1 until ChangeBulletBall or AutoShowBulletEffect sets
    /// it.
    /// </summary>
    private int ShowBallIndex = -1;

    // 触发自动发射子弹
    private bool IsShowTime = false;

    // 间隔时间
    private float frametime;
    // 自动出弹初始间隔(秒)
    private float startFrame = 10f;
    // 当前间隔（秒）
    private float curFrame;

    private Transform ballStartPos;

    /// <summary>
    /// Last flag given to ActivateFireBtn; it starts false, so a first ActivateFireBtn(false, ...)
    /// does nothing.
    /// </summary>
    private bool isPrevEnable;

    private void CreateBalls()
    {
        // Pool size is 20, or 10 with quality disabled; no balls are created later, so every
        // firing path skips a shot while EnableBallLists is empty.
        int ballCount = 20;

        if (!QualityManager.IsQualityEnabled)
        {
            ballCount = 10;
        }

        for (int i = 0; i < ballCount; i++)
        {
            GameObject ball = UnityEngine.Object.Instantiate(this.BallPrefab) as GameObject;
            ball.name = string.Format("ball_{0:D2}", i);
            ball.transform.parent = base.transform;
            ball.transform.localPosition = Vector3.zero;
            this.EnableBallLists.Add(ball.GetComponent<FireBall>());
        }

        for (int i = 0; i < this.EnableBallLists.Count; i++)
        {
            // ReceiveBall becomes each ball's return callback, which is how in-flight balls rejoin
            // the ready list.
            this.EnableBallLists[i].Reset(new FireBall.BallCallback(this.ReceiveBall));
        }
    }

    private void UpdateManualFire()
    {
        // The countdown runs even while the button is up, so after a pause the first press fires
        // at once.
        this.timer -= 1f;
        if (Input.GetMouseButton(0))
        {
            // Presses over UI are ignored entirely, without resetting the streak or the fire rate.
            if (UIHitCheck.IsCurPointOverUI(Input.mousePosition))
            {
                return;
            }
            if (this.timer <= 0f)
            {
                this.timer = this.fireRateDecrease;
                if (this.counter < this.ballMaxCounter && this.EnableBallLists.Count > 0)
                {
                    this.counter++;
                    FireBall ball = this.EnableBallLists[0];
                    this.EnableBallLists.RemoveAt(0);
                    this.DisableBallLists.Add(ball);
                    ball.Fire(this.perfectCount, this.counter,false, this.rewardBallflag);
                    Singleton<PlayerController>.Instance.TankAnim_Start();
                    Singleton<PlayerController>.Instance.TankShootAnima(true);
                    Singleton<PlayerController>.Instance.CurrentTank.SetFireLineEffect(false);

                    this.perfectCount++;
                    // With the default 5, intervals run 5, 4.9, 4.8 and so on, clamping at 3 after
                    // about 20 shots. Whole-frame steps mean 4.9 goes 3.9, 2.9, 1.9, 0.9, -0.1 and
                    // still fires on the fifth frame, while 3 fires on the third.
                    this.fireRateDecrease -= 0.1f;
                    if (this.fireRateDecrease < this.MinFireRate)
                    {
                        this.fireRateDecrease = this.MinFireRate;
                    }
                }
            }
        }
        else
        {
            // Releasing ends the streak, so the next hold starts again at the slow default
            // interval.
            this.perfectCount = 0;
            this.fireRateDecrease = this.defaultFireRate;
            Singleton<PlayerController>.Instance.TankShootAnima(false);
            Singleton<PlayerController>.Instance.CurrentTank.SetFireLineEffect(true);

        }
    }

    public void StartInput()
    {
        // Also reached when fever fire ends and through ActivateFireBtn(false, false), so it
        // always returns control to manual fire with a fresh streak.
        this.rewardBallflag = Singleton<LevelPatternManager>.Instance.GetCurrentRewardLevel(-1);
        if (rewardBallflag)
        {
            // Reward levels set fireRateDecrease directly and keep 7 as the default that a release
            // returns to, while the normal branch resets only defaultFireRate, which takes effect
            // after the mouse is released.
            this.fireRateDecrease = this.defaultFireRate = 7f;
            this.MinFireRate = 5f;
            this.FeverModeRate = 6f;
            this.timer = 0f;

        }
        else
        {
            this.defaultFireRate = 5f;
            this.MinFireRate = 3f;
            this.FeverModeRate = 4f;
            this.timer = 0f;
        }
        this.perfectCount = 0;
        this.thisUpdate =new BallFireController.FrameUpdateHandler(this.UpdateManualFire);
    }

	private void Update()
	{
		if (this.thisUpdate != null)
		{
			this.thisUpdate();
		}
	}

    public void ReceiveBall(FireBall ball)
    {
        if (ball == null)
        {
            return;
        }
        // Remove returns false for a ball not in flight, so a duplicate or stray return is never
        // added to the ready list twice.
        if (this.DisableBallLists.Remove(ball))
        {
            this.EnableBallLists.Add(ball);
            ball.transform.localPosition = Vector3.zero;
            ObjectUtil.SetActiveRecursive(ball.gameObject, false);
        }
    }

    // 子弹继续
    public void GenerateBalls_Continue()
    {
        // Rebuilds the used count from hits: with ballMaxCounter 40 and a hit count of 15, counter
        // becomes 25, leaving 15 shots.
        this.counter = ballMaxCounter;

        int hitCount = Singleton<UIManager>.Instance.hudui.GetHitCount();

        this.counter -= hitCount;
    }

    private void UpdateShowFire()
    {
        if(!IsShowTime)
        {
            return;
        }

        // The first show shot waits startFrame (10) frames; later intervals follow curFrame as
        // ShowBulletRoutine changes it.
        this.frametime -= 1f;
        if (this.frametime <= 0f)
        {
            this.frametime = this.curFrame;
            if (this.EnableBallLists.Count > 0)
            {
                this.counter++;
                FireBall ball = this.EnableBallLists[0];
                this.EnableBallLists.RemoveAt(0);
                this.DisableBallLists.Add(ball);
                ball.FireShow(this.perfectCount, this.counter, ballStartPos, ShowBallIndex);
            }
        }
    }

    public void RemoveBalls(int count)
    {
        // Uses up part of the remaining shot allowance without firing anything.
        this.counter += count;
    }

	private void Start()
	{
		this.fireRateDecrease = this.defaultFireRate;
		this.perfectCount = 0;
		this.CreateBalls();
	}

	public void Reset()
	{
		if (Singleton<PlayerController>.Instance.CurrentTank != null)
		{
			// Aligns the controller with the tank's fire point; with no tank it keeps its previous
			// pose.
			base.transform.position = Singleton<PlayerController>.Instance.CurrentTank.FirePos.position;
			base.transform.forward = Singleton<PlayerController>.Instance.CurrentTank.FirePos.forward;
		}
		this.counter = 0;
		// 获奖关卡
		if (Singleton<LevelPatternManager>.Instance.GetCurrentRewardLevel(-1))
		{
			// Reward levels effectively have no shot limit.
			this.ballMaxCounter = int.MaxValue;
		}
		else
		{
            this.ballMaxCounter = Singleton<LevelPatternManager>.Instance.GetAllHitValue();
		}
	}

    private void UpdatePowerGather()
    {
        // Counts seconds via smoothed delta time, unlike the frame-based fire timers; after about
        // 1 second fever stops and nothing fires until GatherEnergyFinish or StartInput assigns a
        // handler.
        this.powerGatherTimer -= Time.smoothDeltaTime;
        if (this.powerGatherTimer <= 0f)
        {
            Singleton<PlayerController>.Instance.StopFever();
            this.thisUpdate = null;
        }
    }

    /// <summary>
    /// 聚力清零
    /// </summary>
    public void ClearFirePower()
    {
        this.barCounter = 0;
        Singleton<UIManager>.Instance.hudui.UpdatePower(0);
    }

	public void StopAllBalls()
	{
		// Iterating from the end keeps indices valid if stopping a ball removes it from this list.
		for (int i = this.DisableBallLists.Count - 1; i >= 0; i--)
		{
			if (this.DisableBallLists[i] != null)
			{
				this.DisableBallLists[i].StopBall();
			}
		}
	}

	private void StartPowerGather()
	{
        this.barCounter = 0;
        Singleton<UIManager>.Instance.hudui.UpdatePower(this.barCounter);

        Singleton<SoundManager>.Instance.PlayGatherSound();
        Singleton<PlayerController>.Instance.StartFever();
        this.powerGatherTimer = 1f;

        this.thisUpdate = new BallFireController.FrameUpdateHandler(this.UpdatePowerGather);

        Singleton<CameraManager>.Instance.CurShakeEffect.ShakeUnlimited();

        if (Singleton<GameManager>.Instance.Is_FeverMode)
        {
            Singleton<RingManager>.Instance.SlowMovement();
        }
    }

    // 发射键是否生效
    public void ActivateFireBtn(bool flag,bool continueBall)
    {
        // Only a change of flag acts; repeated calls with the same value are ignored.
        if (this.isPrevEnable == flag)
        {
            return;
        }
        this.isPrevEnable = flag;

        if (flag)
        {
            this.perfectCount = 0;
        }
        else
        {
            if (!continueBall)
            {
                StartInput();
            }
            else
            {
                this.thisUpdate = null;
            }
        }
    }

    // 记录特效类型
    public void ChangeBulletBall(int num)
    {
        this.ShowBallIndex = num;
    }

    // 聚气完成
    public void GatherEnergyFinish()
    {
        Singleton<SoundManager>.Instance.StopGatherSound();

        this.timer = 0f;

        if (Singleton<LevelPatternManager>.Instance.GetCurrentRewardLevel(-1))
        {
            this.FireBallMaxNum = 36;
        }
        else
        {
            this.FireBallMaxNum = 30;
        }

        // Fever fire starts only in fever mode; otherwise the current handler is left as it is.
        // Setting timer to 0 above makes the first fever shot fire on the next frame.
        if (Singleton<GameManager>.Instance.Is_FeverMode)
        {
            this.fireRateDecrease = this.FeverModeRate;

            this.thisUpdate = new BallFireController.FrameUpdateHandler(this.UpdateFeverFire);

            Singleton<RingManager>.Instance.RegularMovement();
        }
    }

    public void FireBtnClick()
    {
        // Delegates are equal when they wrap the same method on the same instance, so this passes
        // only while manual fire is active.
        if (this.thisUpdate != new BallFireController.FrameUpdateHandler(this.UpdateManualFire))
        {
            return;
        }
        if (this.barCounter < this.PowerMaxCounter)
        {
            return;
        }
        StartPowerGather();
    }

    public void AddBarCounter()
    {
        this.barCounter++;
        Singleton<UIManager>.Instance.hudui.UpdatePower(this.barCounter);
        // A full bar enables the fire button only if shots remain; otherwise the button is
        // disabled instead.
        if (this.barCounter >= this.PowerMaxCounter)
        {
            // 子弹次数已经用完
            if (this.counter >= this.ballMaxCounter)
            {
                ActivateFireBtn(false, false);
            }
            else
            {
                ActivateFireBtn(true,false);
            }
        }
    }

    private void UpdateFeverFire()
    {
        // Needs no mouse input: fires every FeverModeRate frames (4, or 6 on reward levels).
        this.timer -= 1f;
        if (this.timer <= 0f)
        {
            this.timer = this.fireRateDecrease;
            if (this.counter < this.ballMaxCounter && this.EnableBallLists.Count > 0)
            {
                this.counter++;
                FireBall ball = this.EnableBallLists[0];
                this.EnableBallLists.RemoveAt(0);
                this.DisableBallLists.Add(ball);
                ball.Fire(this.perfectCount, this.counter, true, rewardBallflag);
                Singleton<PlayerController>.Instance.TankShootAnima(true);
                Singleton<PlayerController>.Instance.CurrentTank.SetFireLineEffect(false);
                this.perfectCount++;
                // After 30 fever shots (36 on reward levels) manual input resumes; if the shot
                // limit or empty pool stops shots first, this branch is not reached and the
                // handler keeps ticking.
                if (this.perfectCount >= this.FireBallMaxNum)
                {
                    this.StartInput();
                    ActivateFireBtn(false, false);

                    Singleton<BallEffectManager>.Instance.HideBigShootEffect();
                    Singleton<PlayerController>.Instance.CurrentTank.TankAnimPower_Back();
                }
            }
        }
    }

    // 外面暂停
    public void StopAutoShowBullet()
    {
        this.thisUpdate = null;
        this.IsShowTime = false;
        this.perfectCount = 0;
        // Stopping by name matches the string-based StartCoroutine in AutoShowBulletEffect;
        // clearing IsShowTime also ends the routine's loop.
        base.StopCoroutine("ShowBulletRoutine");
    }

    public void StopInput()
    {
        Singleton<PlayerController>.Instance.TankShootAnima(false);
        Singleton<PlayerController>.Instance.CurrentTank.SetFireLineEffect(false);
        this.thisUpdate = null;
    }

    public void AutoShowBulletEffect(Transform startPos, int index)
    {
        // In-flight balls are stopped before show fire begins, and the routine starts only if show
        // time is not already running.
        StopAllBalls();
        this.frametime = this.startFrame;
        ballStartPos = startPos;
        ShowBallIndex = index;

        base.transform.position = ballStartPos.position;
        base.transform.forward = ballStartPos.forward;

        this.thisUpdate = new BallFireController.FrameUpdateHandler(this.UpdateShowFire);
        if (!IsShowTime)
        {
            IsShowTime = true;
            StartCoroutine("ShowBulletRoutine");
        }
    }

    private IEnumerator ShowBulletRoutine()
    {
        // Repeats every 6 seconds: 2 s at a 10-frame interval with perfectCount 0, then 2 s at 4
        // frames with 6, then 2 s at 4 frames with 11; these fixed values are what FireShow
        // receives.
        while (this.IsShowTime)
        {
            this.curFrame = 10f;
            this.perfectCount = 0;
            yield return new WaitForSeconds(2f);
            this.curFrame = 4f;
            this.perfectCount = 6;
            yield return new WaitForSeconds(2f);
            this.curFrame = 4f;
            this.perfectCount = 11;
            yield return new WaitForSeconds(2f);
        }
        yield break;
    }
}
