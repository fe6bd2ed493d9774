/*
 * Covers the screen with black around a callback, then uncovers it. With quality enabled,
 * PlayBlackTransition tweens the material float _ShuaPing from -0.75 to 0.75 over 0.5 s.
 * OnCoverComplete then fires the callback and tweens the value back, and OnTransitionFinished
 * hides the object. Otherwise ShowBlackHide plays the alpha tween forward, and OnAlphaFinished
 * fires the callback and then plays the tween in reverse before hiding. Both paths keep the
 * UIManager back listener off until the uncover ends.
 */
using DG.Tweening;
using UnityEngine;
using static SkyManager;
using static TweenDirection;

public class BlackTransitionController : MonoBehaviour
{
    /// <summary>
    /// Callback for the fully covered moment; it is cleared after one call, so it fires at most
    /// once per transition.
    /// </summary>
    public SkyCallback midcomplete;
    public AlphaTween AlphaAnima;
    Material BlackMaterial;
    public BlackOverlayHolder BlackTexture;


    void OnCoverComplete()
    {
        BlackMaterial.DOFloat(-0.75f, "_ShuaPing", 0.5f).OnComplete(OnTransitionFinished);
        if (midcomplete != null)
        {
            midcomplete();
            midcomplete = null;
        }
    }

    void Start()
    {
        if (AlphaAnima != null)
        {
            AlphaAnima.SetOnFinished(OnAlphaFinished);
        }
        if (BlackMaterial == null)
        {
            // The material is also fetched lazily in PlayBlackTransition, so a transition started
            // before Start still has one.
            BlackMaterial = BlackTexture.material;
        }
    }

    void OnTransitionFinished()
    {
        ObjectUtil2.SetActive(gameObject, false);
        Singleton<UIManager>.Instance.IsBackListnerEnable = true;
    }

    public void PlayBlackTransition(SkyCallback callback)
    {
        if (!QualityManager.IsQualityEnabled)
        {
            ShowBlackHide(callback);
            return;
        }
        if (BlackMaterial == null)
        {
            BlackMaterial = BlackTexture.material;
        }
        midcomplete = callback;
        ObjectUtil2.SetActive(gameObject, true);
        ObjectUtil2.SetActive(AlphaAnima.gameObject, false);
        ObjectUtil2.SetActive(BlackTexture.gameObject, true);
        // Stops any running tween on the material, so a restarted transition does not have two
        // tweens driving _ShuaPing.
        BlackMaterial.DOKill();
        BlackMaterial.SetFloat("_ShuaPing", -0.75f);
        BlackMaterial.DOFloat(0.75f, "_ShuaPing", 0.5f).OnComplete(OnCoverComplete);
        // On each render the holder passes a material, and SyncMaterial copies the current
        // _ShuaPing into it.
        BlackTexture.onRender = SyncMaterial;
        Singleton<UIManager>.Instance.IsBackListnerEnable = false;
    }

    public void ShowBlackHide(SkyCallback callback)
    {
        midcomplete = callback;
        AlphaAnima.ResetToBeginning();
        ObjectUtil2.SetActive(gameObject, true);
        ObjectUtil2.SetActive(AlphaAnima.gameObject, true);
        ObjectUtil2.SetActive(BlackTexture.gameObject, false);
        AlphaAnima.PlayForward();
        Singleton<UIManager>.Instance.IsBackListnerEnable = false;
    }

    void OnAlphaFinished()
    {
        if (AlphaAnima.Direction == Forward)
        {
            AlphaAnima.PlayReverse();
            if (midcomplete != null)
            {
                midcomplete();
                midcomplete = null;
            }
        }
        else
        {
            ObjectUtil2.SetActive(gameObject, false);
            Singleton<UIManager>.Instance.IsBackListnerEnable = true;
        }
    }

    private void SyncMaterial(Material material)
    {
        material.SetFloat("_ShuaPing", BlackMaterial.GetFloat("_ShuaPing"));
    }
}
