/*
 * Gives a one-time coin bonus: Start shows enableObj and hides DisableObj, and the first GetReward
 * swaps them, plays the bonus sound and shows coins at this object.
 */
using UnityEngine;

public class CoinBonusToggle : MonoBehaviour {

    private void Start() {
        this.IsEnableFlag = true;
        ObjectUtil.SetActiveRecursive(this.enableObj, true);
        ObjectUtil.SetActiveRecursive(this.DisableObj, false);
    }


    public void GetReward()
    {
        // Later calls stop here, so the reward is given only once.
        if (!IsEnableFlag)
            return;
        IsEnableFlag = false;
        ObjectUtil.SetActiveRecursive(this.enableObj, false);
        ObjectUtil.SetActiveRecursive(this.DisableObj, true);
        Singleton<SoundManager>.Instance.PlayBonusSound();
        Singleton<BallEffectManager>.Instance.ShowCoin(base.transform);
    }

    public GameObject enableObj;
    public GameObject DisableObj;
    private bool IsEnableFlag;
}
