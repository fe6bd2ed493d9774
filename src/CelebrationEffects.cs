/*
 * Shows two celebration particle effects: an unlock burst at a given position, and a gold fall
 * that also plays a coin-rain sound. Both show methods return at once when
 * QualityManager.IsQualityEnabled is false. Otherwise they activate and play the effect, then
 * schedule its hide method by name four seconds later. Awake sets every material in ParticleMats
 * to render queue 3200.
 */
using UnityEngine;
using System.Collections.Generic;

public class CelebrationEffects : Singleton<CelebrationEffects> {

    /// <summary>
    /// Called only through Invoke and CancelInvoke by name, so renaming it breaks both calls.
    /// </summary>
    private void HideUnlockEffect() {
        ObjectUtil.SetActiveRecursive(UnlockEffect.gameObject, false);
    }


    public ParticleSystem GoldFallEffect;

    public ParticleSystem UnlockEffect;


	protected override void Awake()
	{
		base.Awake();
		for (int i = 0; i < this.ParticleMats.Count; i++) {
			this.ParticleMats [i].renderQueue = 3200; //particle material queue
		}
	}


    /// <summary>
    /// 教程奖励
    /// </summary>
    /// <param name="CoinPos"></param>
    public void ShowUnlockEffect(Vector3 CoinPos)
    {
        if (!QualityManager.IsQualityEnabled)
        {
            return;
        }
        // This is a local position, so CoinPos must be given in the parent's space.
        this.UnlockEffect.transform.localPosition = CoinPos;
        ObjectUtil.SetActiveRecursive(UnlockEffect.gameObject, true);
        UnlockEffect.Play();
        // Calling again before four seconds passes replaces the queued hide, so the latest effect
        // gets its full four seconds.
        base.CancelInvoke("HideUnlockEffect");
        base.Invoke("HideUnlockEffect", 4f);
    }


    
    public void HideGoldFallEffect()
    {
        GoldFallEffect.Clear();
        ObjectUtil.SetActiveRecursive(GoldFallEffect.gameObject, false);
    }


    /// <summary>
    /// 金币喷泉特效
    /// </summary>
    public void ShowGoldFallEffect()
    {
        if (!QualityManager.IsQualityEnabled)
        {
            return;
        }
        GoldFallEffect.Clear();
        ObjectUtil.SetActiveRecursive(GoldFallEffect.gameObject, true);
        GoldFallEffect.Play();
        Singleton<SoundManager>.Instance.PlayCoinRain();
        // Earlier queued hides are not cancelled, so each call's own hide still runs.
        base.Invoke("HideGoldFallEffect", 4f);
    }

    public List<Material> ParticleMats = new List<Material>();
}
