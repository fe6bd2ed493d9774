/*
 * Drives one projectile from launch to outcome. It is placed at a spawn point or the tank's firing
 * point and tweened forward at a fixed speed with DOTween, and trigger tags decide what the hit
 * means: scoring, level failure, TNT or reward. Almost every outcome stops the tween and passes
 * the ball to recivecall so the owner can take it back. The flags canAcceptCall and IsHitBase keep
 * an outcome from being handled twice in one flight, and Reset, ResetAsReward or Fire set them up
 * again for reuse.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System;

/// <summary>
/// 子弹
/// </summary>

public class FireBall : MonoBehaviour
{
    /// <summary>
    /// Called with the ball itself so the owner knows which pooled ball has finished.
    /// </summary>
    public delegate void BallCallback(FireBall ball);

    /// <summary>
    /// Set by Reset or ResetAsReward; when it is null, outcomes still play effects and score but
    /// nobody is notified.
    /// </summary>
    public BallCallback recivecall;

    /// <summary>
    /// A single gate shared by HitBorder, OnTnt, RewardBorder, Other and OnNear: whichever claims
    /// it first makes the others return early for the rest of the flight. Reset, ResetAsReward and
    /// Fire reopen it; FireShow does not.
    /// </summary>
    bool canAcceptCall = true;

    /// <summary>
    /// Makes DoFirstHitBase act at most once per flight, and tells BoomEnter whether the base was
    /// already counted.
    /// </summary>
    private bool IsHitBase;
    public bool isFireBall;
    /// <summary>
    /// CollideAndBack does nothing while this is false; ResetAsReward sets it true, so a reward
    /// ball can be recalled before it moves.
    /// </summary>
    private bool isBallFired;
    private bool isRewardBall;

    /// <summary>
    /// Captured at launch; used as the bullet effect level and to pick the fire sound.
    /// </summary>
    private int perfectCounter;

    /// <summary>
    /// Compared in BoomEnter with the level pattern's hit values to decide whether a ball that
    /// reached the end of its path still counts.
    /// </summary>
    private int ballCounter;

    /// <summary>
    /// Skins indexed from 0. Fire picks SaveData.GetCurBullet() - 1, so a saved bullet of 3 shows
    /// BulletList[2], while FireShow uses curBall as given.
    /// </summary>
    public List<BulletController> BulletList;

    /// <summary>
    /// Shown in place of every skin when quality is disabled.
    /// </summary>
    public GameObject BulletLow;

    /// <summary>
    /// 展示发射小球
    /// </summary>
    /// <param name="_perfectCounter"></param>
    /// <param name="_ballCounter"></param>
    /// <param name="spawn"></param>
    /// <param name="curBall"></param>
    public void FireShow(int _perfectCounter, int _ballCounter, Transform spawn, int curBall)
    {
        // Display-only launch. It leaves the collision flags as they are, so whatever Reset set
        // before still decides how any triggers are handled.
        ObjectUtil.SetActiveRecursive(gameObject, true);
        ballCounter = _ballCounter;

        //预存当前回合开始前的 _perfectCounter
        perfectCounter = _perfectCounter;

        if (QualityManager.IsQualityEnabled)
        {
            //使用领取的自定义子弹
            for (int ii = 0; ii < BulletList.Count; ii++)
            {
                if (ii == curBall)
                {
                    BulletList[ii].SetAutoEffect(perfectCounter);
                    ObjectUtil.SetActiveRecursive(BulletList[ii].gameObject, true);
                }
                else
                {
                    ObjectUtil.SetActiveRecursive(BulletList[ii].gameObject, false);
                }
            }

            ObjectUtil.SetActiveRecursive(BulletLow, false);
        }
        else
        {
            for (int ii = 0; ii < BulletList.Count; ii++)
            {
                ObjectUtil.SetActiveRecursive(BulletList[ii].gameObject, false);
            }

            ObjectUtil.SetActiveRecursive(BulletLow, true);
        }

        transform.position = spawn.transform.position;
        transform.forward = spawn.transform.forward;

        Singleton<BallEffectManager>.Instance.Play_BulletFire_Particle(transform, curBall);

        // Moves 11 units along the spawn's forward direction at 30 units per second (about 0.37
        // s). It ends in OnShowComplete, which only notifies and never scores.
        transform.DOMove(spawn.transform.position + spawn.transform.forward * 11f, 30f).SetSpeedBased().SetEase(Ease.Linear)
            .OnComplete(OnShowComplete);
        isBallFired = true;
    }

    void OnShowComplete()
    {
        if (recivecall != null)
        {
            recivecall(this);
        }
    }

    /// <summary>
    /// Clears the per-flight state for a normal ball and attaches the owner callback.
    /// </summary>
    public void Reset(BallCallback callback = null)
    {
        canAcceptCall = true;
        isFireBall = false;
        recivecall = callback;
        isBallFired = false;
        IsHitBase = false;
        isRewardBall = false;
    }

    /// <summary>
    /// Same as Reset, but marks the ball as a reward ball that already counts as fired.
    /// </summary>
    public void ResetAsReward(BallCallback callback = null)
    {
        canAcceptCall = true;
        isFireBall = false;
        recivecall = callback;
        isBallFired = true;
        IsHitBase = false;
        isRewardBall = true;
    }

    void OnTriggerEnter(Collider other)
    {
        OnCollideEnter(other);
    }

    /// <summary>
    /// Tags are matched exactly; a collider with any other tag is ignored.
    /// </summary>
    void OnCollideEnter(Collider other)
    {
        if (other.tag.Equals("Base"))
        {
            DoFirstHitBase();
        }
        else if (other.tag.Equals("Border"))
        {
            HitBorder(other);
        }
        else if (other.tag.Equals("NearMissPart"))
        {
            OnNear(other);
        }
        else if (other.tag.Equals("TNT"))
        {
            OnTnt(other);
        }
        else if (other.tag.Equals("RewardBorder"))
        {
            RewardBorder(other);
        }
        else if (other.tag.Equals("Other"))
        {
            Other(other);
        }
    }

    /// <summary>
    /// 发射子弹
    /// </summary>
    /// <param name="_perfectCounter"></param>
    /// <param name="_ballCounter"></param>
    /// <param name="_isFireBall"></param>
    /// <param name="_isRewardBall"></param>
    public void Fire(int _perfectCounter, int _ballCounter, bool _isFireBall = false, bool _isRewardBall = false)
    {
        ObjectUtil.SetActiveRecursive(gameObject, true);
        canAcceptCall = true;
        isFireBall = _isFireBall;
        IsHitBase = false;
        isRewardBall = _isRewardBall;
        ballCounter = _ballCounter;

        //预存当前回合开始前的 _perfectCounter
        perfectCounter = _perfectCounter;

        if (QualityManager.IsQualityEnabled)
        {
            //使用领取的自定义子弹
            for (int ii = 0; ii < BulletList.Count; ii++)
            {
                if (ii == SaveData.GetCurBullet() - 1)
                {
                    // A fire ball always uses effect level 1, whatever the perfect streak.
                    if (isFireBall)
                        BulletList[ii].SetAutoEffect(1);
                    else
                        BulletList[ii].SetAutoEffect(perfectCounter);

                    ObjectUtil.SetActiveRecursive(BulletList[ii].gameObject, true);
                }
                else
                {
                    ObjectUtil.SetActiveRecursive(BulletList[ii].gameObject, false);
                }
            }

            ObjectUtil.SetActiveRecursive(BulletLow, false);
        }
        else
        {
            for (int ii = 0; ii < BulletList.Count; ii++)
            {
                ObjectUtil.SetActiveRecursive(BulletList[ii].gameObject, false);
            }

            ObjectUtil.SetActiveRecursive(BulletLow, true);
        }


        // With no current tank, the ball launches from wherever it already is, and no muzzle
        // particle plays.
        if (Singleton<PlayerController>.Instance.CurrentTank != null)
        {
            transform.position = Singleton<PlayerController>.Instance.CurrentTank.FirePos.transform.position;
            transform.forward = Singleton<PlayerController>.Instance.CurrentTank.FirePos.transform.forward;

            if(!isFireBall)
                Singleton<BallEffectManager>.Instance.Play_BulletFire_Particle(transform, -1);
        }

        // DOLocalMove targets a position relative to the parent. A reward ball goes to z = 5 at
        // 13.64 units/s, a normal ball to z = 11 at 30 units/s, and both finish in BoomEnter.
        if (isRewardBall)
        {
            transform.DOLocalMove(new Vector3(0, 0 ,5), 13.64f).SetSpeedBased().SetEase(Ease.Linear)
            .OnComplete(BoomEnter);
        }
        else
        {
            transform.DOLocalMove(new Vector3(0, 0, 11), 30f).SetSpeedBased().SetEase(Ease.Linear)
                .OnComplete(BoomEnter);
        }

        isBallFired = true;
    }

    //撞击到挡板
    void HitBorder(Collider other)
    {
        if (canAcceptCall == false)
            return;

        canAcceptCall = false;

        // A fire ball destroys the border's great-grandparent with a TNT explosion and keeps
        // flying, with no tween stop and no callback.
        if (isFireBall)
        {
            GameObject go = other.transform.parent.parent.parent.gameObject;
            if (go != null)
            {
                ObjectCollector pb = go.GetComponent<ObjectCollector>();
                Singleton<BallEffectManager>.Instance.PlayTntExplode(pb);
                Destroy(go);
            }
        }
        else
        {
            // A normal ball ends the level: it stops, notifies the owner, disables the fire
            // button, calls LevelFail and plays shake, sound and vibration.
            transform.DOKill(false);
            if (recivecall != null)
            {
                Singleton<BallEffectManager>.Instance.Play_RightBullet_Particle(transform);
                recivecall(this);
            }

            Singleton<BallFireController>.Instance.ActivateFireBtn(false, true);

            Singleton<GameManager>.Instance.LevelFail();
            Singleton<CameraManager>.Instance.CurShakeEffect.EnableLiteShake();

            Singleton<SoundManager>.Instance.PlayHitBorderSound();

            Platform.VibrateBig();
        }
    }


    //移动结束时调用
    void BoomEnter()
    {
        // A reward ball that finishes its path without hitting anything is simply handed back.
        if (isRewardBall)
        {
            if (recivecall != null)
            {
                recivecall(this);
            }
            return;
        }

        // The path ended without a Base trigger. With a current hit value of 3 and an all-hit
        // value of 5: ball 2 counts as a full base hit; ball 4 gets hit feedback but no tower
        // removal or score; ball 6 gets nothing and the callback is not invoked.
        if (IsHitBase == false)
        {
            //预设可用撞击基地的回合数 (单位：颗小球)
            if (ballCounter <= Singleton<LevelPatternManager>.Instance.GetCurrentHitValue())
            {
                DoFirstHitBase();
            }
            else
            {
                if (ballCounter <= Singleton<LevelPatternManager>.Instance.GetAllHitValue())
                {
                    IsHitBase = true;
                    transform.DOKill(false);
                    if (recivecall != null)
                    {
                        recivecall(this);
                    }

                    Singleton<SoundManager>.Instance.PlayFireSound(perfectCounter);

                    Singleton<UIManager>.Instance.hudui.BallHit(1);

                    Platform.Vibrate();
                }
            }
        }
        else
        {
            // The base hit was already counted, so this only hands the ball back.
            if (recivecall != null)
            {
                recivecall(this);
            }
        }
    }


    /// <summary>
    /// Reached either from a Base trigger or from BoomEnter. At level 4, a normal ball adds 4
    /// points and removes a tower piece. A fire ball does the same only in fever mode, adding 8;
    /// outside fever mode it only plays its sound and vibration.
    /// </summary>
    void DoFirstHitBase()
    {
        if (IsHitBase == true)
            return;

        IsHitBase = true;

        transform.DOKill(false);

        if (recivecall != null)
        {
            Singleton<BallEffectManager>.Instance.Play_RightBullet_Particle(transform);
            recivecall(this);
        }

        if (isFireBall == true) //是火球
        {
            Singleton<SoundManager>.Instance.PlayFireSound(perfectCounter);

            if (Singleton<GameManager>.Instance.Is_FeverMode == true)
            {
                Singleton<UIManager>.Instance.hudui.BallHit(1);
                Singleton<StackTowerManager>.Instance.RemoveLast();

                Singleton<GameManager>.Instance.ScoreAdd(SaveData.GetCurLevel() * 2);
                Singleton<UIManager>.Instance.hudui.UpdateScoreText();
            }
        }
        else
        {
            Singleton<SoundManager>.Instance.PlayFireSound(perfectCounter);

            Singleton<UIManager>.Instance.hudui.BallHit(1);
            Singleton<StackTowerManager>.Instance.RemoveLast();
            Singleton<GameManager>.Instance.ScoreAdd(SaveData.GetCurLevel());

            Singleton<UIManager>.Instance.hudui.UpdateScoreText();
        }

        Platform.Vibrate();
    }

    /// <summary>
    /// StopBall, AbortBall and ReleaseBall all behave identically through CollideAndBack.
    /// </summary>
    public void StopBall()
    {
        CollideAndBack();
    }


    public void AbortBall()
    {
        CollideAndBack();
    }

    public void ReleaseBall()
    {
        CollideAndBack();
    }
    //撞到了TNT
    void OnTnt(Collider other)
    {
        if (canAcceptCall == false)
            return;

        canAcceptCall = false;

        // The TNT object is taken to be three parents above the trigger collider, and it is
        // expected to carry an ObjectCollector for the explosion effect.
        GameObject go = other.transform.parent.parent.parent.gameObject;
        ObjectCollector pb = go.GetComponent<ObjectCollector>();
        Singleton<BallEffectManager>.Instance.PlayTntExplode(pb);
        Destroy(go);

        Platform.Vibrate();
    }

    //撞到了奖励挡板
    void RewardBorder(Collider other)
    {
        // Non-reward balls pass through reward borders untouched.
        if (isRewardBall == false)
            return;

        if (canAcceptCall == false)
            return;

        canAcceptCall = false;

        // Retagging turns this border into an ordinary obstacle, so later reward balls stop on it
        // through Other instead of collecting it again.
        other.gameObject.tag = "Other";

        transform.DOKill(false);

        if (recivecall != null)
        {
            Singleton<BallEffectManager>.Instance.Play_RightBullet_Particle(transform);
            recivecall(this);
        }

        var bonus = other.gameObject.GetComponent<CoinBonusToggle>();

        bonus.GetReward();

        Singleton<RingManager>.Instance.RewardRingMoveNext();

        Singleton<SoundManager>.Instance.PlayFireSound(perfectCounter);

        Singleton<UIManager>.Instance.hudui.BallHit(1);

        Platform.Vibrate();
    }


    //碰撞了其他物体
    void Other(Collider other)
    {
        // Only reward balls are stopped by objects tagged Other; normal balls ignore them.
        if(isRewardBall)
        {
            if (canAcceptCall == false)
                return;

            canAcceptCall = false;

            transform.DOKill(false);

            if (recivecall != null)
            {
                Singleton<BallEffectManager>.Instance.Play_RightBullet_Particle(transform);
                recivecall(this);
            }
        }
    }

    //撞到了近距离擦过区域
    void OnNear(Collider other)
    {
        if (canAcceptCall == false)
            return;

        // Taking the gate here means a border, TNT or reward hit later in the same flight is
        // ignored. A normal ball at level 4 earns 40 points and a popup at the near-miss position.
        canAcceptCall = false;

        if (isFireBall == false)
        {
            Singleton<GameManager>.Instance.ScoreAdd(SaveData.GetCurLevel() * 10);
            Singleton<UIManager>.Instance.hudui.GenerateNearMissObj(other.transform.position, SaveData.GetCurLevel() * 10);
        }
    }

    /// <summary>
    /// Recalls a fired ball. It stops the tween and notifies the owner, but it does not clear
    /// isBallFired.
    /// </summary>
    public void CollideAndBack()
    {
        if (isBallFired == false)
            return;

        transform.DOKill(false);
        if (recivecall != null)
        {
            recivecall(this);
        }
    }
}
