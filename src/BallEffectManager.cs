/*
 * Pools and plays the game's visual effects: hit and bullet particles, bullet-fire, border and TNT
 * explosions, coins, a trail, big-shot, failure and slot-machine effects. Each pooled effect lives
 * in a list that Awake fills by cloning one child template, and each play call advances that
 * list's own counter and wraps it, so instances are reused round-robin. A reused instance is
 * moved, reactivated, cleared and restarted on every call. Many play methods return early when
 * QualityManager.IsQualityEnabled is false, and the same flag decides whether Awake builds the
 * pools at all. Timed effects hide themselves later through Invoke.
 */
using System;
using System.Collections.Generic;
using UnityEngine;




public class BallEffectManager : Singleton<BallEffectManager> 
{
    /// <summary>
    /// Pool of hit effects shared by Play_RightHit_Particle and PlayRightHitParticleScaled, which
    /// both advance rightHit_Counter.
    /// </summary>
    public List<ParticleSystem> Ball_RightHit_Particles_Array;
    /// <summary>
    /// Index of the last used hit instance; it is advanced before use, so with a fresh counter the
    /// first call plays index 1.
    /// </summary>
    private int rightHit_Counter;

    public ParticleSystem EffectTrailing;
    public ParticleSystem RewardBaseEffect;

    /// <summary>
    /// Pool used by Play_RightBullet_Particle, with rightHit_Bullet_Counter as its round-robin
    /// index.
    /// </summary>
    public List<BulletParticleItem> Ball_RightHit_Bullet_Particles_Array;
    private int rightHit_Bullet_Counter;

    public ParticleSystem TNT_Explode_effect;
    /// <summary>
    /// Pool used by PlayBorderExplode; BorderExpCounter walks it the same advance-then-wrap way.
    /// </summary>
    public List<ParticleSystem> Border_Explode_Array;
    private int BorderExpCounter;
    
    
    public GameObject Fail_Effect;
    public List<CoinPickup> CoinsArray;
    /// <summary>
    /// Shared with PlayCoinCollect, which ignores this counter and always starts at index 0.
    /// </summary>
    private int Coins_Counter = 0;
    public ParticleSystem BigShootEffect;
    public ParticleSystem ShortBigShootEffect;

    public List<BulletParticleItem> BulletFireArray;
    private int BulletFireCounter;
    
    public ParticleSystem slotLeftEffect;
    public ParticleSystem slotRightEffect;
    public ParticleSystem slotBonusEffect; 
    
    public void PlayRewardBaseEffect(Mesh mesh, float rotation, Vector3 position, Vector3 size, int coinCount)
    {
        if (QualityManager.IsQualityEnabled)
        {
            // Clear drops particles left from the previous play so the restarted system begins
            // empty.
            RewardBaseEffect.Clear();
            RewardBaseEffect.gameObject.SetActive(true);
            RewardBaseEffect.transform.forward = PlayerController.Instance.transform.forward;
            RewardBaseEffect.transform.position = position;
            // Converts to radians from the offset between the given rotation and the player's yaw,
            // e.g. yaw 90 and rotation 30 give -60 degrees, about -1.047.
            RewardBaseEffect.startRotation = (-PlayerController.Instance.transform.eulerAngles.y + rotation) * Mathf.Deg2Rad;
            RewardBaseEffect.startSize = size.x;

            ParticleSystemRenderer particleRenderer = RewardBaseEffect.gameObject.GetComponent<ParticleSystemRenderer>();
            // Reassigns the mesh only when it differs.
            if (particleRenderer.mesh != mesh)
            {
                particleRenderer.mesh = mesh;
            }

            RewardBaseEffect.Play();
        }

        // Coins still fly when quality effects are off, so CoinsArray must already hold at least
        // coinCount entries in that case.
        PlayCoinCollect(position, coinCount);
    }

    /// <summary>
    /// Runs from Awake and from the inspector context menu; the Count below 10 guard stops a pool
    /// that already has 10 entries from being filled twice.
    /// </summary>
    [ContextMenu("InitHitBulletFireParticle")]
    void InitHitBulletFireParticle()
    {
        if (BulletFireArray.Count < 10)
        {
            // The template itself becomes pool entry 0 and is hidden, then nine clones under the
            // same parent make ten in all.
            Transform template = transform.FindChild("BulletFireParticles/cannon_bullet00");

            BulletFireArray.Add(template.GetComponent<BulletParticleItem>());
            ObjectUtil.SetActiveRecursive(BulletFireArray[0].gameObject, false);

            for (int index = 0; index < 9; index++)
            {
                var clone = Instantiate(BulletFireArray[0].gameObject) as GameObject;
                clone.transform.parent = template.parent;
                // The name uses Count before the clone is added, so clones are numbered 01 to 09
                // after the template's 00.
                clone.name = string.Format("cannon_bullet{0:D2}", BulletFireArray.Count);

                ObjectUtil.SetActiveRecursive(clone, false);

                BulletFireArray.Add(clone.GetComponent<BulletParticleItem>());
            }
        }
    }

    /// <summary>
    /// Empty; running it from the context menu does nothing.
    /// </summary>
    [ContextMenu("InitHitGemParticle")]
    void InitHitGemParticle()
    {

    }
    [ContextMenu("InitHitBulletParticle")]
    void InitHitBulletParticle()
    {
        if(Ball_RightHit_Bullet_Particles_Array.Count < 10)
        {
            // Same ten-entry build as the bullet-fire pool, using the BulletParticles template.
            Transform template = transform.FindChild("BulletParticles/BulletParticle00");

            Ball_RightHit_Bullet_Particles_Array.Add(template.GetComponent<BulletParticleItem>());
            ObjectUtil.SetActiveRecursive(Ball_RightHit_Bullet_Particles_Array[0].gameObject, false);

            for(int index = 0; index < 9; index++)
            {  
                var clone = Instantiate(Ball_RightHit_Bullet_Particles_Array[0].gameObject) as GameObject;
                clone.transform.parent = template.parent;
                clone.name = string.Format("BulletParticle{0:D2}", Ball_RightHit_Bullet_Particles_Array.Count);
                
                ObjectUtil.SetActiveRecursive(clone, false);

                Ball_RightHit_Bullet_Particles_Array.Add(clone.GetComponent<BulletParticleItem>());
            }
        }
    }
    
    /// <summary>
    /// Advances CoinsArray's counter and wraps it, e.g. with 30 coins the counter goes 28, 29, then
    /// 0.
    /// </summary>
    public void ShowCoin(Transform target)
    {
        Coins_Counter++;
        if (Coins_Counter >= CoinsArray.Count)
        {
            Coins_Counter = 0;
        }
        CoinsArray[Coins_Counter].PlayShow(target);
    }


    /// <summary>
    /// Not gated by quality, so the list must hold at least one entry even when Awake skipped
    /// filling it.
    /// </summary>
    public void PlayBorderExplode(Vector3 position)
    {
        BorderExpCounter++;
        if (BorderExpCounter >= Border_Explode_Array.Count)
        {
            BorderExpCounter = 0;
        }
        Border_Explode_Array[BorderExpCounter].transform.position = position;
        Border_Explode_Array[BorderExpCounter].gameObject.SetActive(true);
        // Clear after activating so a reused explosion restarts without particles from its earlier
        // play.
        Border_Explode_Array[BorderExpCounter].Clear();
        Border_Explode_Array[BorderExpCounter].Play();
    }

    
    public void PlayFailureEffect()
    {
        if (!QualityManager.IsQualityEnabled)
        {
            return;
        }

        CameraController.Instance.EnableCamera();
        // Places the effect 11.3 units ahead of the player along its facing and 0.8 units up.
        Fail_Effect.transform.position = PlayerController.Instance.transform.position + PlayerController.Instance.transform.forward * 11.3f + Vector3.up * 0.8f;
        ObjectUtil.SetActiveRecursive(Fail_Effect.gameObject, true);

        // Plays the Animator state by name from its start on each call.
        Fail_Effect.GetComponent<Animator>().Play("Nengliangzhao");
        // Invoke uses the method name as a string, so renaming HideFailureEffect silently stops the
        // effect from hiding after 2.5 seconds.
        Invoke("HideFailureEffect", 2.5f);
    }
    
    
    /// <summary>
    /// Builds ten border explosions from the Border_Baozha00 template the same way as the other
    /// pools.
    /// </summary>
    [ContextMenu("InitBorderExplodeParticle")]
    void InitBorderExplodeParticle()
    {
        if (Border_Explode_Array.Count < 10)
        {
            Transform template = transform.FindChild("BorderExplode/Border_Baozha00");

            Border_Explode_Array.Add(template.GetComponent<ParticleSystem>());
            ObjectUtil.SetActiveRecursive(Border_Explode_Array[0].gameObject, false);

            for (int index = 0; index < 9; index++)
            {
                var clone = Instantiate(Border_Explode_Array[0].gameObject) as GameObject;
                clone.transform.parent = template.parent;
                clone.name = string.Format("Border_Baozha{0:D2}", Border_Explode_Array.Count);

                ObjectUtil.SetActiveRecursive(clone, false);

                Border_Explode_Array.Add(clone.GetComponent<ParticleSystem>());
            }
        }
    }

    /// <summary>
    /// The bomb sound plays once per call, even when no collected object matches.
    /// </summary>
    public void PlayTntExplode(ObjectCollector collector)
    {
        SoundManager.Instance.PlayBombSound();
        for (int i = 0; i < collector.objs.Count; i++)
        {
            // Unity objects that were destroyed also compare equal to null, so such entries are
            // skipped.
            if (collector.objs[i] == null)
            {
                continue;
            }
            
            // Only these exact names trigger effects; every other object in the list is ignored.
            if (collector.objs[i].name.Equals("TNTPrefab0") || collector.objs[i].name.Equals("TNTPrefab1"))
            {
                // The explosion is placed at the object's first child, so matching objects need at
                // least one child.
                PlayTntExplodeAt(collector.objs[i].transform.GetChild(0).transform.position);
            }
            else if (collector.objs[i].name.Equals("Border_0") || collector.objs[i].name.Equals("Border_1"))
            {
                // Border objects use the pooled explosions, so several borders in one call each
                // get their own instance.
                PlayBorderExplode(collector.objs[i].transform.GetChild(0).transform.position);
            }

        }
    }

    /// <summary>
    /// bulletOverride of -1 means the saved current bullet decides the particle type.
    /// </summary>
    public void Play_BulletFire_Particle(Transform source, int bulletOverride = -1)
    {
        if (!QualityManager.IsQualityEnabled)
        {
            return;
        }
        BulletFireCounter++;
        if (BulletFireCounter >= BulletFireArray.Count)
        {
            BulletFireCounter = 0;
        }

        BulletFireArray[BulletFireCounter].transform.position = source.position;
        // Copies the source's rotation so the effect points the same way.
        BulletFireArray[BulletFireCounter].transform.eulerAngles = source.eulerAngles;
        BulletFireArray[BulletFireCounter].gameObject.SetActive(true);

        // The type is the saved bullet value minus one, e.g. a saved 3 gives type 2; any override
        // other than -1 replaces it.
        int bulletType = SaveData.GetCurBullet() - 1;
        if (bulletOverride != -1)
        {
            bulletType = bulletOverride;
        }
        BulletFireArray[BulletFireCounter].PlayParticle(bulletType, source);
    }

    public void PlaySlotEffect(SlotMachine slotMachine)
    {
        if (!QualityManager.IsQualityEnabled)
        {
            return;
        }
        // Each of the three effects is moved to its matching transform on the slot machine before
        // it plays.
        slotLeftEffect.transform.position = slotMachine.LeftEffectTra.position;
        slotRightEffect.transform.position = slotMachine.RightEffectTra.position; 
        slotBonusEffect.transform.position = slotMachine.BonusTra.position;
        
        ObjectUtil.SetActiveRecursive(slotLeftEffect.gameObject, true);
        ObjectUtil.SetActiveRecursive(slotRightEffect.gameObject, true);
        ObjectUtil.SetActiveRecursive(slotBonusEffect.gameObject, true);

        slotLeftEffect.Clear();
        slotRightEffect.Clear();
        slotBonusEffect.Clear();

        slotLeftEffect.Play();
        slotRightEffect.Play();
        slotBonusEffect.Play();

        // Scheduled by name like the failure effect; HideSlotEffect clears and hides all three
        // after 2 seconds.
        Invoke("HideSlotEffect", 2f);
    }

    /// <summary>
    /// Also stops the big-shot sound and the current camera shake, so both effects and their side
    /// effects end together.
    /// </summary>
    public void HideBigShootEffect()
    {
        if (!QualityManager.IsQualityEnabled)
        {
            return;
        }
        BigShootEffect.Clear();
        ObjectUtil.SetActiveRecursive(BigShootEffect.gameObject, false);

        ShortBigShootEffect.Clear();
        ObjectUtil.SetActiveRecursive(ShortBigShootEffect.gameObject, false);

        SoundManager.Instance.StopBigShoot();
        CameraManager.Instance.CurShakeEffect.StopShake();
    }

    /// <summary>
    /// Invoked 2.5 seconds after PlayFailureEffect and turns off the camera that method enabled.
    /// </summary>
    void HideFailureEffect()
    {
        ObjectUtil.SetActiveRecursive(Fail_Effect.gameObject, false);
        CameraController.Instance.DisableCamera();
    }
    
    /// <summary>
    /// Clears before deactivating so no trail particles remain when the trail is shown again.
    /// </summary>
    public void HideTrailing()
    {
        if (!QualityManager.IsQualityEnabled)
        {
            return;
        }
        EffectTrailing.Clear();
        ObjectUtil.SetActiveRecursive(EffectTrailing.gameObject, false);
    }
    /// <summary>
    /// One shared TNT system: each call moves and restarts it, so in one PlayTntExplode pass only
    /// the last TNT position keeps it.
    /// </summary>
    void PlayTntExplodeAt(Vector3 position)
    {
        TNT_Explode_effect.transform.position = position;
        TNT_Explode_effect.gameObject.SetActive(true);
        TNT_Explode_effect.Clear();
        TNT_Explode_effect.Play();
    }
    
    /// <summary>
    /// Same round-robin reuse as bullet-fire, but the type always comes from the saved bullet minus
    /// one.
    /// </summary>
    public void Play_RightBullet_Particle(Transform source)
    {
        if (!QualityManager.IsQualityEnabled)
        {
            return;
        }
        rightHit_Bullet_Counter++;
        if (rightHit_Bullet_Counter >= Ball_RightHit_Bullet_Particles_Array.Count)
        {
            rightHit_Bullet_Counter = 0;
        }

        Ball_RightHit_Bullet_Particles_Array[rightHit_Bullet_Counter].transform.position = source.position;
        Ball_RightHit_Bullet_Particles_Array[rightHit_Bullet_Counter].transform.eulerAngles = source.eulerAngles;
        Ball_RightHit_Bullet_Particles_Array[rightHit_Bullet_Counter].gameObject.SetActive(true);

        int bulletType = SaveData.GetCurBullet()-1;
        Ball_RightHit_Bullet_Particles_Array[rightHit_Bullet_Counter].PlayParticle(bulletType, source);
    }

    /// <summary>
    /// Plays coins 0 to coinCount-1, passing -1 for even indices and 1 for odd ones, e.g. coinCount
    /// 3 gives -1, 1, -1.
    /// </summary>
    public void PlayCoinCollect(Vector3 position, int coinCount)
    {
        for (int i = 0; i < coinCount; i++)
        {
            if ((i + 1) % 2 == 0)
            {
                // Indexes CoinsArray directly, so coinCount must not exceed its Count.
                CoinsArray[i].PlayJumpCollect(position, 1);
            }
            else
            {
                CoinsArray[i].PlayJumpCollect(position, -1);
            }
        }
    }

    void HideSlotEffect()
    {
        slotLeftEffect.Clear();
        slotRightEffect.Clear();
        slotBonusEffect.Clear();

        ObjectUtil.SetActiveRecursive(slotLeftEffect.gameObject, false);
        ObjectUtil.SetActiveRecursive(slotRightEffect.gameObject, false);
        ObjectUtil.SetActiveRecursive(slotBonusEffect.gameObject, false);
    }
    
    /// <summary>
    /// base.Awake runs first, then the pools are built only when quality effects are enabled;
    /// otherwise they keep whatever the scene holds.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (QualityManager.IsQualityEnabled)
        {
            InitHitParticle();
            InitHitBulletParticle();
            InitBorderExplodeParticle();
            InitCoins();
            InitHitBulletFireParticle();
        }
    }
    
    /// <summary>
    /// Picks the short effect when GetCurrentRewardLevel(-1) is true, otherwise the full one, after
    /// starting the big-shot sound.
    /// </summary>
    public void PlayBigShootEffectAlt(Transform target)
    {
        if (!QualityManager.IsQualityEnabled)
        {
            return;
        }

        SoundManager.Instance.PlayBigShootSound();
        if (Singleton<LevelPatternManager>.Instance.GetCurrentRewardLevel(-1))
        {
            ShortBigShootEffect.Clear();
            // The offset is along world -Z, not the target's facing, e.g. a target at z 10 puts
            // the effect at z 9.5.
            ShortBigShootEffect.transform.position = target.position - Vector3.forward * 0.5f;
            ObjectUtil.SetActiveRecursive(ShortBigShootEffect.gameObject, true);

            ShortBigShootEffect.Play();
        }
        else
        {
            BigShootEffect.Clear();
            BigShootEffect.transform.position = target.position - Vector3.forward * 0.5f;

            ObjectUtil.SetActiveRecursive(BigShootEffect.gameObject, true);

            BigShootEffect.Play();
        }
    }

    /// <summary>
    /// Reuses the next hit instance, orients it with the player, sets rotation, size and mesh, then
    /// gives every child renderer the material.
    /// </summary>
    public void Play_RightHit_Particle(Mesh mesh, Material material, float rotation, Vector3 position, Vector3 size)
    {
        if (QualityManager.IsQualityEnabled)
        {
            rightHit_Counter++;
            if (rightHit_Counter >= Ball_RightHit_Particles_Array.Count)
            {
                rightHit_Counter = 0;
            }


            Ball_RightHit_Particles_Array[rightHit_Counter].Clear();
            Ball_RightHit_Particles_Array[rightHit_Counter].gameObject.SetActive(true);
            Ball_RightHit_Particles_Array[rightHit_Counter].transform.forward = PlayerController.Instance.transform.forward;


            Ball_RightHit_Particles_Array[rightHit_Counter].transform.position = position;
            // Radians from the given rotation minus the player's yaw, as in PlayRewardBaseEffect.
            Ball_RightHit_Particles_Array[rightHit_Counter].startRotation = (-PlayerController.Instance.transform.eulerAngles.y + rotation) * Mathf.Deg2Rad;
            Ball_RightHit_Particles_Array[rightHit_Counter].startSize = size.x;

            ParticleSystemRenderer particleRenderer = Ball_RightHit_Particles_Array[rightHit_Counter].gameObject.GetComponent<ParticleSystemRenderer>();
            if (particleRenderer.mesh != mesh)
            {
                particleRenderer.mesh = mesh;
            }

            for (int i = 0; i < Ball_RightHit_Particles_Array[rightHit_Counter].transform.childCount; i++)
            {
                // Each child must carry a ParticleSystemRenderer, since the result is used without
                // a null check.
                ParticleSystemRenderer childRenderer = Ball_RightHit_Particles_Array[rightHit_Counter].transform.GetChild(i).GetComponent<ParticleSystemRenderer>();
                if (childRenderer.sharedMaterial != material)
                {
                    // sharedMaterial assigns the material itself without making a per-renderer
                    // copy, and it is only set when it differs.
                    childRenderer.sharedMaterial = material;
                }
            }

            Ball_RightHit_Particles_Array[rightHit_Counter].Play();
        }
    }

    /// <summary>
    /// Builds the ten hit instances from HitParticle00; entry 0 is the template.
    /// </summary>
    [ContextMenu("InitHitParticle")]
    void InitHitParticle()
    {
        if (Ball_RightHit_Particles_Array.Count < 10)
        {
            Transform template = transform.FindChild("HitBaseParticle/HitParticle00");

            Ball_RightHit_Particles_Array.Add(template.GetComponent<ParticleSystem>());
            ObjectUtil.SetActiveRecursive(Ball_RightHit_Particles_Array[0].gameObject, false);

            for (int index = 0; index < 9; index++)
            {
                var clone = Instantiate(Ball_RightHit_Particles_Array[0].gameObject) as GameObject;
                clone.transform.parent = template.parent.transform;
                clone.name = string.Format("HitParticle{0:D2}", Ball_RightHit_Particles_Array.Count);
                
                ObjectUtil.SetActiveRecursive(clone, false);

                Ball_RightHit_Particles_Array.Add(clone.GetComponent<ParticleSystem>());
            }
        }
    }
    
    /// <summary>
    /// Besides clearing and hiding the full effect, stops the big-shot sound and camera shake.
    /// </summary>
    public void ResetBigShootEffects()
    {
        if (!QualityManager.IsQualityEnabled)
        {
            return;
        }
        BigShootEffect.Clear();
        ObjectUtil.SetActiveRecursive(BigShootEffect.gameObject, false);

        ShortBigShootEffect.Clear();
        // Unlike HideBigShootEffect, this leaves the short effect active after clearing it.
        ObjectUtil.SetActiveRecursive(ShortBigShootEffect.gameObject, true);

        SoundManager.Instance.StopBigShoot();
        CameraManager.Instance.CurShakeEffect.StopShake();
    }
    /// <summary>
    /// startDelay holds back emission by delay seconds after Play; the trail starts at the player's
    /// current position.
    /// </summary>
    public void PlayTrailing(float delay)
    {
        if (!QualityManager.IsQualityEnabled)
        {
            return;
        }
        EffectTrailing.Clear();
        EffectTrailing.startDelay = delay;

        Transform Trans = PlayerController.Instance.transform;
        EffectTrailing.transform.position = Trans.position;

        ObjectUtil.SetActiveRecursive(EffectTrailing.gameObject, true);
        EffectTrailing.Play();
    }

    /// <summary>
    /// Same steps as Play_RightHit_Particle on the same pool and counter, except the wrap goes to
    /// 1, so once the counter has wrapped here index 0 is skipped.
    /// </summary>
    public void PlayRightHitParticleScaled(Mesh mesh, Material material, float rotation, Vector3 position, Vector3 size)
    {
        if (QualityManager.IsQualityEnabled)
        {
            rightHit_Counter++;
            if (rightHit_Counter >= Ball_RightHit_Particles_Array.Count)
            {
                // With 10 entries the counter goes 8, 9, then 1.
                rightHit_Counter = 1;
            }


            Ball_RightHit_Particles_Array[rightHit_Counter].Clear();
            Ball_RightHit_Particles_Array[rightHit_Counter].gameObject.SetActive(true);
            Ball_RightHit_Particles_Array[rightHit_Counter].transform.forward = PlayerController.Instance.transform.forward;


            Ball_RightHit_Particles_Array[rightHit_Counter].transform.position = position;
            Ball_RightHit_Particles_Array[rightHit_Counter].startRotation = (-PlayerController.Instance.transform.eulerAngles.y + rotation) * Mathf.Deg2Rad;
            Ball_RightHit_Particles_Array[rightHit_Counter].startSize = size.x;

            ParticleSystemRenderer particleRenderer = Ball_RightHit_Particles_Array[rightHit_Counter].gameObject.GetComponent<ParticleSystemRenderer>();
            if (particleRenderer.mesh != mesh)
            {
                particleRenderer.mesh = mesh;
            }

            for (int i = 0; i < Ball_RightHit_Particles_Array[rightHit_Counter].transform.childCount; i++)
            {
                ParticleSystemRenderer childRenderer = Ball_RightHit_Particles_Array[rightHit_Counter].transform.GetChild(i).GetComponent<ParticleSystemRenderer>();
                if (childRenderer.sharedMaterial != material)
                {
                    childRenderer.sharedMaterial = material;
                }
            }

            Ball_RightHit_Particles_Array[rightHit_Counter].Play();
        }
    }

    /// <summary>
    /// Picks the short effect when GetCurrentRewardLevel(-1) is true, otherwise the full one,
    /// placed 0.5 units along world -Z from the target.
    /// </summary>
    public void PlayBigShootEffect(Transform target)
    {
        if (!QualityManager.IsQualityEnabled)
        {
            return;
        }
        SoundManager.Instance.PlayBigShootSound();

        if (Singleton<LevelPatternManager>.Instance.GetCurrentRewardLevel(-1))
        {
            ShortBigShootEffect.Clear();
            ShortBigShootEffect.transform.position = target.position - Vector3.forward * 0.5f;

            ObjectUtil.SetActiveRecursive(ShortBigShootEffect.gameObject, true);

            ShortBigShootEffect.Play();
        }
        else
        {
            BigShootEffect.Clear();
            BigShootEffect.transform.position = target.position - Vector3.forward * 0.5f;

            ObjectUtil.SetActiveRecursive(BigShootEffect.gameObject, true);

            BigShootEffect.Play();
        }
    }

    /// <summary>
    /// Only clears and reactivates the trail; it neither moves it nor calls Play.
    /// </summary>
    public void ShowTrailing()
    {
        if (!QualityManager.IsQualityEnabled)
        {
            return;
        }
        EffectTrailing.Clear();
        ObjectUtil.SetActiveRecursive(EffectTrailing.gameObject, true);
    }

    /// <summary>
    /// Builds 30 coins: the template plus 29 clones named 01 to 29, guarded by Count below 30.
    /// </summary>
    [ContextMenu("InitCoins")]
    void InitCoins()
    {
        if (CoinsArray.Count < 30)
        {
            Transform template = transform.FindChild("Coins/Gold_Coins00");

            // The template coin becomes entry 0, which PlayCoinCollect uses first.
            CoinsArray.Add(template.gameObject.GetComponent<CoinPickup>());
            ObjectUtil.SetActiveRecursive(CoinsArray[0].gameObject, false);

            for (int index = 0; index < 29; index++)
            {
                var clone = Instantiate(CoinsArray[0].gameObject) as GameObject;
                clone.transform.parent = template.parent;
                clone.name = string.Format("Gold_Coins{0:D2}", CoinsArray.Count);

                ObjectUtil.SetActiveRecursive(clone, false);

                CoinsArray.Add(clone.GetComponent<CoinPickup>());
            }
        }
    }
}
