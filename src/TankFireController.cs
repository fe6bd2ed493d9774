/*
 * Drives the look of one tank model: an idle bob or idle animation, fly and shoot animations,
 * recoil kicks, a fever pulse, trailing particles, the laser fire line, lock and unlock material
 * fades, and a delayed explosion when it is hidden. Many effect methods return early when
 * QualityManager.IsQualityEnabled is false, and the trailing ones also when IsNoEffect is set.
 * Motion uses DOTween on this transform, TankTra or HeatObj, and most sequences kill earlier
 * tweens on their target before starting. Fever tweens share the "Fever" id, so StartFever,
 * FeverLoop and StopFever can cancel each other. StopFever's completion hands off to
 * BallFireController and BallEffectManager for the big shot.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class TankFireController : MonoBehaviour
{
    public Transform FirePos;
    public Transform TankTra;
    public Material TankMaterial;
    public Transform FireEffect;
    /// <summary>
    /// Latest requested fire-line visibility; DelayShowFireEffect reads it after its wait, so a
    /// hide during the wait wins.
    /// </summary>
    private bool IsFireShow = false;
    public bool IsNoEffect;

    /// <summary>
    /// Base factor for every fever scale target; it is never reassigned here, so targets are unit
    /// scale or the 1.2/0.8 squash.
    /// </summary>
    private int multiplier = 1;
    /// <summary>
    /// Vector3.up * 100 means "not captured yet"; Start and PlayIdel replace it with TankTra's
    /// local position on first use.
    /// </summary>
    private Vector3 StartPos = Vector3.up * 100f;

    public ParticleSystem trailingEffect;
	public ParticleSystem trailingFireEffect;
    public ParticleSystem trailingLight;
    CountdownTimer trailingTimer;
    /// <summary>
    /// Divisor in OnTrailingTimeChange; ShowTrailing sets it to 0.5 before starting the timer.
    /// </summary>
    private float TrailingMaxTime;

    private LaserBeam CurLaser;

    public AnimationTool FlyAnima;
    private bool IsFlyState = false;
    private string FlyAnimaName = "Fly";
    public AnimationTool ShootAnima;
    private bool IsShootState = false;
    private string ShootAnimaName = "Shoot";
    public List<ParticleSystem> ShootParticleList = new List<ParticleSystem>();
    //子弹发射类粒子
    public List<GameObject> OtherParticleList = new List<GameObject>();
    //坦克展示类粒子

    public ParticleSystem BigFireBallEffect;
    //当前坦克的爆炸粒子
    public ParticleSystem ExplodeParticle;

    //坦克待机动画
    public AnimationTool IdelAnima;
    bool IsIdelState = false;
    public string IdelAnimaName = "Idel";

    public Transform HeatObj;
    /// <summary>
    /// Vector3.one * 100 means "not captured yet"; TankAnim_Start stores HeatObj's rest position
    /// here on first use.
    /// </summary>
    private Vector3 HeatOldPos = Vector3.one * 100;

    /// <summary>
    /// When set, ChangeShootState drives the slow power push-back and TankAnim_Start does nothing.
    /// </summary>
    public bool isFireBackAnimaFlag;

    /// <summary>
    /// Completion of TankAnim_Start's kick: returns HeatObj's Y to the stored height, or the whole
    /// tank to its local origin, in 0.05 s.
    /// </summary>
    public void TankAnim_Back()
    {
        if (HeatObj != null)
        {
            HeatObj.DOLocalMoveY(HeatOldPos.y, 0.05f).SetEase(Ease.Linear);
        }
        else
        {
            transform.DOLocalMove(Vector3.zero, 0.05f).SetEase(Ease.Linear);
        }
    }

    //拖尾
    public void ShowTrailing()
    {
        if (!QualityManager.IsQualityEnabled || IsNoEffect)
        {
            return;
        }

        trailingEffect.Clear();
        ObjectUtil.SetActiveRecursive(trailingEffect.gameObject, true);

        // The timer is created lazily and its callback is reassigned on every call.
        if (trailingTimer == null) trailingTimer = new CountdownTimer();
        trailingTimer.OnTimeChange = OnTrailingTimeChange;

        //子弹拖尾
        {
            // Lifetime starts at zero and is rescaled by OnTrailingTimeChange as the 0.5 s
            // countdown runs.
            trailingEffect.startLifetime = 0f;
            TrailingMaxTime = 0.5f;
            trailingTimer.SetTimerStart(TrailingMaxTime, true);
            trailingEffect.Play();
        }
    }

    void Update()
    {
        // The only per-frame work: advancing the trailing countdown so its callback fires.
        if (trailingTimer != null) trailingTimer.TimerUpdate(Time.deltaTime);
    }

    public void HideAllTrailing()
    {
        if (!QualityManager.IsQualityEnabled || IsNoEffect)
        {
            return;
        }

        trailingEffect.Clear();
        ObjectUtil.SetActiveRecursive(trailingEffect.gameObject, false);
		trailingFireEffect.Clear();
        ObjectUtil.SetActiveRecursive(trailingFireEffect.gameObject, false);

        trailingLight.Clear();
        ObjectUtil.SetActiveRecursive(trailingLight.gameObject, false);
        // Besides the three local systems, the shared trailing in BallEffectManager is hidden too.
        Singleton<BallEffectManager>.Instance.HideTrailing();
    }

    public void SetFireLineEffect(bool isShow)
    {
        if (!QualityManager.IsQualityEnabled)
        {
            return;
        }

        if (CurLaser == null)
        {
            // Fetched lazily because Start only fetches it when FireEffect is assigned.
            CurLaser = FireEffect.GetComponent<LaserBeam>();
        }

        IsFireShow = isShow;
        if (isShow)
        {
            // On the current reward level the beam gets SetLength(false), otherwise
            // SetLength(true).
            if (Singleton<LevelPatternManager>.Instance.GetCurrentRewardLevel(-1))
            {
                CurLaser.SetLength(false);
            }
            else
            {
                CurLaser.SetLength(true);
            }
        }
        if (!isShow)
        {
            ObjectUtil.SetActiveRecursive(FireEffect.gameObject, isShow);
        }
        else
        {
            StopCoroutine(DelayShowFireEffect());
            StartCoroutine(DelayShowFireEffect());
        }
    }

    IEnumerator DelayShowFireEffect()
    {
        float elapsed = 0;
        // Waits frames until at least 0.2 s of delta time has passed, then shows only if no later
        // hide call cleared IsFireShow.
        while (elapsed < 0.2f)
        {
            yield return 0;
            elapsed += Time.deltaTime;
        }
        if (IsFireShow)
        {
            ObjectUtil.SetActiveRecursive(FireEffect.gameObject, IsFireShow);
        }
    }

    /// <summary>
    /// Eases the scale back to multiplier over 0.08 s; OnFeverStopped then fires the big shot.
    /// </summary>
    public void StopFever()
    {
        DOTween.Kill("Fever");
        transform.DOScale(Vector3.one * multiplier, 0.08f).SetEase(Ease.InSine).SetId("Fever").OnComplete(OnFeverStopped);
    }

    //1 飞入飞出摆好姿势 2 是不是已经到了位置飞行都是不是已经播放过了 3 是不是可以飞行
    public void ShowUIAnima(bool isFly)
    {
        // IsFlyState is shared with ChangeAnimaState, so a state set by either one makes the other
        // ignore a repeat of it.
        if (IsFlyState == isFly)
        {
            return;
        }
        IsFlyState = isFly;
        if (FlyAnima != null)
        {
            FlyAnima.PlayAnima(FlyAnimaName, isFly);
        }
        else
        {
            #region 替代动画
            // Without a fly animation, flying is shown by toggling the shoot particles and the
            // continuous shoot animation.
            for (int i = 0; i < ShootParticleList.Count; i++)
            {
                if (IsFlyState)
                {
                    ObjectUtil.SetActiveRecursive(ShootParticleList[i].gameObject, true);
                    ShootParticleList[i].Clear();
                    ShootParticleList[i].Play();
                }
                else
                {
                    ShootParticleList[i].Clear();
                    ObjectUtil.SetActiveRecursive(ShootParticleList[i].gameObject, false);
                }
            }
            #endregion
            if (ShootAnima != null)
            {
                ShootAnima.PlayAnimaContinue(ShootAnimaName, isFly);
            }
        }
    }

    public void ChangeAnimaState(bool isFly, SkyManager.SkyCallback callback = null)
    {
        // The callback runs at once when the state is unchanged or FlyAnima is missing; otherwise
        // FlyAnima.PlayAnima receives it.
        if (IsFlyState == isFly)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }
        IsFlyState = isFly;
        if (FlyAnima == null)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }
        FlyAnima.PlayAnima(FlyAnimaName, IsFlyState, callback);
    }

    public void TankShow()
    {
        // Re-shows the tank, requests the delayed fire line, clears a leftover explosion from
        // TankHide and restarts idling.
        ObjectUtil.SetActiveRecursive(TankTra.gameObject, true);
        SetFireLineEffect(true);
        if (ExplodeParticle != null)
        {
            ExplodeParticle.Clear();
            ObjectUtil.SetActiveRecursive(ExplodeParticle.gameObject, false);
        }
        PlayIdel();
    }

    public void HideOtherParticles()
    {
        for (int i = 0; i < OtherParticleList.Count; i++)
        {
            ObjectUtil.SetActiveRecursive(OtherParticleList[i], false);
        }
    }

    public void SetLockState()
    {
        if (TankMaterial == null) return;
        // Locked look: _Dark at 0.4 and _Lighting at 0; SetNormalUnlock puts _Dark back to 1.
        TankMaterial.SetFloat("_Dark", 0.4f);
        TankMaterial.SetFloat("_Lighting", 0);

    }

    //恢复颜色 + + +
    public void SetNormalUnlock()
    {
        if (TankMaterial == null) return;
        TankMaterial.SetFloat("_Dark", 1);
        TankMaterial.SetFloat("_Lighting", 0);
    }

    //坦克蓄力特效
    //坦克蓄力后退动画
    public void TankAnimPower_Start()
    {
        if (!QualityManager.IsQualityEnabled)
        {
            return;
        }

        // Kills running moves and snaps to the origin, then pulls back 0.5 along -z over 0.5 s;
        // TankAnimPower_Back returns in 0.3 s.
        transform.DOKill();
        transform.localPosition = Vector3.zero;
        transform.DOLocalMove(-new Vector3(0f, 0f, 0.5f), 0.5f).SetEase(Ease.Linear);
    }

    /// <summary>
    /// 开始Fever模式
    /// </summary>
    public void StartFever()
    {
        DOTween.Kill("Fever");
        // Scale is snapped first so the tween starts from a known value. At high quality the tween
        // targets that same scale, so it acts as a 0.08 s pause before FeverLoop while the
        // fireball plays; at low quality it squashes to 1.2 by 0.8.
        transform.localScale = Vector3.one * multiplier;
        if (QualityManager.IsQualityEnabled)
        {
            transform.DOScale(Vector3.one * multiplier, 0.08f).SetEase(Ease.OutSine).SetId("Fever").OnComplete(FeverLoop);
            if (BigFireBallEffect != null)
            {
                ObjectUtil.SetActiveRecursive(BigFireBallEffect.gameObject, true);
                BigFireBallEffect.Clear();
                BigFireBallEffect.Play();
            }
		}
        else
        {
            transform.DOScale(new Vector3(1.2f, 0.8f, 1f) * multiplier, 0.08f).SetEase(Ease.OutSine).SetId("Fever").OnComplete(FeverLoop);
        }
    }
    /// <summary>
    /// Fever状态中
    /// </summary>
    void FeverLoop()
    {
        // Loops forever in yoyo until something kills the "Fever" id; at low quality it alternates
        // with the 0.8 by 1.2 stretch.
        DOTween.Kill("Fever");
        if (QualityManager.IsQualityEnabled)
        {
            transform.DOScale(Vector3.one * multiplier, 0.08f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetId("Fever");
        }
        else
        {
            transform.DOScale(new Vector3(0.8f, 1.2f, 1f) * multiplier, 0.08f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetId("Fever");
        }
    }

    public void PlayUnlockAnima(SkyManager.SkyCallback callback = null)
    {
        if (TankMaterial == null)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }
        // Kills material tweens from an earlier unlock, then restarts from the locked values.
        TankMaterial.DOKill();
        SetLockState();
        //粒子特效
        if (callback == null)
        {
            // The unlock effect appears at height 350 without a callback and at 103 with one.
            Singleton<CelebrationEffects>.Instance.ShowUnlockEffect(Vector3.up * 350);
        }
        else
        {
            Singleton<CelebrationEffects>.Instance.ShowUnlockEffect(Vector3.up * 103);
        }

        // Paired with HideCollider in FinishUnlockWithLighting, after the 2 s fade.
        Singleton<UIManager>.Instance.uitips.ShowCollider();

        TankMaterial.DOFloat(1f, "_Dark", 2f).SetEase(Ease.OutCubic);
        // Both values fade to 1 over 2 s; only the _Lighting tween continues the sequence.
        TankMaterial.DOFloat(1f, "_Lighting", 2f).SetEase(Ease.OutCubic).OnComplete(() => FinishUnlockWithLighting(callback));
    }

    void FinishUnlockWithLighting(SkyManager.SkyCallback callback)
    {
        if (callback != null)
        {
            // _Lighting drops back to 0 in 0.2 s, so the tank flashes and settles; the callback
            // runs after that drop.
            TankMaterial.DOFloat(0f, "_Lighting", 0.2f).SetEase(Ease.InOutSine).OnComplete(callback.Invoke);
        }
        else
        {
            TankMaterial.DOFloat(0f, "_Lighting", 0.2f).SetEase(Ease.InOutSine);
        }
        Singleton<SoundManager>.Instance.PlayUnlockSound();
        Singleton<UIManager>.Instance.uitips.HideCollider();
    }

    public void StopIdel()
    {
        // With IdelAnima nothing is stopped; with neither IdelAnima nor ShootAnima the bob is
        // replaced by a 1 s ease to StartPos; with only ShootAnima nothing happens.
        if (IdelAnima != null)
        {
            return;
        }
        if (ShootAnima == null)
        {
            TankTra.DOKill();
            TankTra.DOLocalMove(StartPos, 1).SetEase(Ease.InOutSine);
        }
    }

    public void ChangeShootState(bool isShoot)
    {
        if (IsShootState == isShoot)
        {
            return;
        }
        IsShootState = isShoot;
        // Recoil follows shooting: start pulls back, stop returns.
        if (isFireBackAnimaFlag)
        {
            if (IsShootState)
            {
                TankAnimPower_Start();
            }
            else
            {
                TankAnimPower_Back();
            }
        }
        for (int i = 0; i < ShootParticleList.Count; i++)
        {
            if (IsShootState)
            {
                ObjectUtil.SetActiveRecursive(ShootParticleList[i].gameObject, true);
                ShootParticleList[i].Clear();
                ShootParticleList[i].Play();
            }
            else
            {
                ShootParticleList[i].Clear();
                ObjectUtil.SetActiveRecursive(ShootParticleList[i].gameObject, false);
            }
        }

        if (ShootAnima == null)
        {
            return;
        }
        // Particles are toggled even when ShootAnima is missing; only the animation call is
        // skipped.
        ShootAnima.PlayAnimaContinue(ShootAnimaName, IsShootState);
    }

    //空闲状态
    public void PlayIdel()
    {
        // Three cases: replay the idle animation if not already playing, bob TankTra when there is
        // no ShootAnima either, or do nothing.
        if (IdelAnima != null)
        {
            if (!IdelAnima.IsPlaying(IdelAnimaName))
            {
                IdelAnima.PlayAnima(IdelAnimaName, true, OnIdelAnimaFinished);
            }
        }
        else if (ShootAnima == null)
        {
            // The first call captures the rest position; later calls reset TankTra to it so
            // repeated calls do not drift the bob.
            if (StartPos == Vector3.up * 100f)
            {
                StartPos = TankTra.transform.localPosition;
            }
            else
            {
                TankTra.localPosition = StartPos;
            }
            TankTra.DOKill();
            // Bobs 0.05 down over 1 s and back, forever.
            TankTra.DOLocalMove(StartPos - Vector3.up * 0.05f, 1).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        }
    }
    void OnIdelAnimaFinished()
    {
        // Re-arms itself so the idle animation keeps repeating.
        IdelAnima.PlayAnima(IdelAnimaName, true, OnIdelAnimaFinished);
    }

    public void TankHide()
    {
        SetFireLineEffect(false);
        transform.DOKill();
        Singleton<BallEffectManager>.Instance.PlayFailureEffect();
        // Called by name after 0.5 s, so renaming HideAndExplode breaks it silently.
        Invoke("HideAndExplode", 0.5f);
    }
    void HideAndExplode()
    {
        // At low quality, or without explosion particles, the tank just disappears.
        ObjectUtil.SetActiveRecursive(TankTra.gameObject, false);
        // At low quality, or without explosion particles, the tank just disappears.
        if (QualityManager.IsQualityEnabled && ExplodeParticle != null)
        {
            ObjectUtil.SetActiveRecursive(ExplodeParticle.gameObject, true);
            ExplodeParticle.Clear();
            ExplodeParticle.Play();
        }
    }

    public void ReachFinalDestination()
    {
        PlayIdel();
    }

    #region 过渡动画
    void OnTrailingTimeChange(float time)
    {
        // Example: a reported time of 0.25 gives a lifetime of 0.25 / 0.5 = 0.5.
        trailingEffect.startLifetime = time / TrailingMaxTime;
    }
    #endregion

    public void TankAnimPower_Back()
    {
        transform.DOKill();
        transform.DOLocalMove(Vector3.zero, 0.3f).SetEase(Ease.Linear);
    }

    public void TankAnim_Start()
    {
        if (!QualityManager.IsQualityEnabled || isFireBackAnimaFlag)
        {
            return;
        }
        if (HeatObj != null)
        {
            // Captured only once, so later kicks always start from the first rest height.
            if (HeatOldPos == Vector3.one * 100)
            {
                HeatOldPos = HeatObj.localPosition;
            }
            HeatObj.DOKill();
            HeatObj.localPosition = HeatOldPos;
            // Kicks HeatObj 0.2 down in 0.05 s; without HeatObj the whole tank jumps 0.3 back
            // along -z; TankAnim_Back then returns it.
            HeatObj.DOLocalMoveY(HeatOldPos.y - 2 * 0.1f, 0.05f).SetEase(Ease.Linear).OnComplete(TankAnim_Back);
        }
        else
        {
            transform.DOKill();
            transform.localPosition = Vector3.zero;
            transform.DOLocalMove(-new Vector3(0f, 0f, 3 * 0.1f), 0.05f).SetEase(Ease.Linear).OnComplete(TankAnim_Back);
        }
    }

    private void Start()
    {
        // Captures the rest position unless PlayIdel already did.
        if (StartPos == Vector3.up * 100f)
        {
            StartPos = TankTra.transform.localPosition;
        }
        PlayIdel();
        if (CurLaser == null && FireEffect != null)
        {
            CurLaser = FireEffect.GetComponent<LaserBeam>();
        }
    }
    public void ShowTrailingFire(float delay)
    {
        if (!QualityManager.IsQualityEnabled || IsNoEffect)
        {
            return;
        }

        trailingFireEffect.Clear();
        // The delay applies to this play and to later plays until changed.
        trailingFireEffect.startDelay = delay;
        ObjectUtil.SetActiveRecursive(trailingFireEffect.gameObject, true);
        trailingFireEffect.Play();
    }

    //拖尾光芒特效
    public void ShowTrailingLiget(float delay = 0)
    {
        if (!QualityManager.IsQualityEnabled || IsNoEffect)
        {
            return;
        }

        trailingLight.Clear();
        trailingLight.startDelay = delay;
        ObjectUtil.SetActiveRecursive(trailingLight.gameObject, true);
        trailingLight.Play();
    }
    void OnFeverStopped()
    {
        // Runs when StopFever's scale tween finishes: ends energy gathering, hides the fireball,
        // fires the big shot from FirePos and starts the power pull-back.
        Singleton<BallFireController>.Instance.GatherEnergyFinish();
        if (BigFireBallEffect != null)
        {
            BigFireBallEffect.Clear();
            ObjectUtil.SetActiveRecursive(BigFireBallEffect.gameObject, false);
        }
        Singleton<BallEffectManager>.Instance.PlayBigShootEffect(FirePos);
        TankAnimPower_Start();
    }
}
