/*
 * Plays staged dissolve transitions over the BGMaterials array by tweening each material's
 * "_AlphaClip" shader float with DOTween while "_Light" is held at 0.8. PlayShowScene moves the
 * clip value from -1 to 1 one material at a time in array order, and PlayHideScene moves it from 1
 * to -1 in reverse order. Each step starts the next one from its OnComplete callback, so only one
 * material animates at a time. When a chain ends, every material is set to light 0, and a hide
 * chain can then ask GatewayController to show the gateway at StackPos.
 */
using UnityEngine;
using DG.Tweening;

public class BaseController : MonoBehaviour
{
    #region Varible
    public SkyManager.ForwardBaseLevel CurType;
    #endregion

    #region Function
    void PlayShowCallBack()
    {
        ShowDissove(1);
    }

    public void PlayShowScene()
    {
        if (BGMaterials.Length == 0)
        {
            return;
        }

        for (int i = 0; i < BGMaterials.Length; i++)
        {
            BGMaterials[i].SetFloat("_Light", 0.8f);
            BGMaterials[i].SetFloat("_AlphaClip", -1f);
        }

        float time = 1f;

        // Index 0 gets a 1 second tween and its callback continues at index 1, so with three
        // materials the whole show takes 1 + 0.5 + 0.5 = 2 seconds.
        BGMaterials[0].DOFloat(1, "_AlphaClip", time).SetEase(Ease.Linear).OnComplete(PlayShowCallBack);
    }

    public void PlayHideScene(bool IsShowGateway = false)
    {
        if (BGMaterials.Length == 0)
        {
            return;
        }

        for (int i = 0; i < BGMaterials.Length; i++)
        {
            BGMaterials[i].SetFloat("_Light", 0.8f);
            BGMaterials[i].SetFloat("_AlphaClip", 1f);
        }

        float time = 0.5f;

        // The last material takes 0.5 seconds, then the chain continues from Length - 2 down to 0
        // at 1 second each; with a single material that start index is -1, so the reset branch
        // runs at once.
        BGMaterials[BGMaterials.Length - 1].DOFloat(-1, "_AlphaClip", time).SetEase(Ease.Linear).OnComplete(delegate {
            DelayPlayShowScene(BGMaterials.Length - 2, IsShowGateway);
        });
    }

    void ShowDissove(int index)
    {
        if (index < BGMaterials.Length)
        {
            var time = 0.5f;
            BGMaterials[index].DOFloat(1, "_AlphaClip", time).SetEase(Ease.Linear).OnComplete(delegate {
                ShowDissove(index + 1);
            });
        }
        else
        {
            // The end state after showing is clip 1 and light 0, the same values ResetMaterial
            // writes.
            for (int i = 0; i < BGMaterials.Length; ++i)
            {
                BGMaterials[i].SetFloat("_Light", 0);
                BGMaterials[i].SetFloat("_AlphaClip", 1);
            }
        }
    }

    #region Play Dessolve Effect
    void DelayPlayShowScene(int index, bool IsShowGateway)
    {
        if (index >= 0)
        {
            var time = 1f;
            BGMaterials[index].DOFloat(-1, "_AlphaClip", time).SetEase(Ease.Linear).OnComplete(delegate {
                
                DelayPlayShowScene(index - 1, IsShowGateway);
            });
        }
        else
        {
            for (int i = 0; i < BGMaterials.Length; ++i)
            {
                BGMaterials[i].SetFloat("_Light", 0);
                BGMaterials[i].SetFloat("_AlphaClip", -1);
            }

            if (IsShowGateway)
            {
                Singleton<GatewayController>.Instance.ShowGateway(StackPos);
            }
        }
    }
    #endregion

    /// <summary>
    /// 重置消融
    /// </summary>
    public void ResetMaterial()
    {
        if (BGMaterials.Length == 0)
        {
            return;
        }

        for (int i = 0; i < BGMaterials.Length; ++i)
        {
            BGMaterials[i].SetFloat("_Light", 0);
            BGMaterials[i].SetFloat("_AlphaClip", 1);
        }
    }
    #endregion

    #region 消融场景
    public Transform TankPos;
    public Transform StackPos;

    public Material[] BGMaterials;

    void Start()
    {

    }
    #endregion
}
