/*
 * Switches the start-scene objects, wormhole and gateway effects on and off, and places the
 * wormhole and gateway relative to the player or a given transform. ShowWormhold and ShowGateway
 * do nothing when quality is disabled, while the hide methods act either way. Showing the gateway
 * takes two steps: the begin particles are placed and played first, and the gateway object appears
 * 0.1 seconds later, 5 units beyond them.
 */
using UnityEngine;
using DG.Tweening;


/*
 * Class: GateWay
 * Summary: 传送门系统 <注视 class>
 */
public class GatewayController : Singleton<GatewayController>
{
    private const string SkyPath = "Materials/Sky/";
    #region Variabels
    public GameObject Wormhole;
    public ParticleSystem GatewayBegin;
    public GameObject Gateway;
    public GameObject StartScene;
    public GameObject StartHideScene;
    public ParticleSystem CloudEffect;

    private Vector3 startPos;
    private Vector3 endPos;
    #endregion

    #region Function
    protected override void Awake()
    {
        base.Awake();
    }


    public void HideStartSomeEffect()
    {
    }

    /// <summary>
    /// 显示游戏开始场景
    /// </summary>
    public void ShowStartScene(bool FadeIn)
    {
        ObjectUtil.SetActiveRecursive(StartScene.gameObject, true);
        ObjectUtil.SetActiveRecursive(StartHideScene.gameObject, true);
        ObjectUtil.SetActiveRecursive(CloudEffect.gameObject, true);

        // Clearing before Play restarts the clouds from no particles instead of continuing the
        // earlier ones.
        CloudEffect.Clear();
        CloudEffect.Play();
    }

    public void HideAllStartScene()
    {
        ObjectUtil.SetActiveRecursive(StartScene.gameObject, false);
    }

    public void HideSomeStartScene()
    {
        ObjectUtil.SetActiveRecursive(StartHideScene.gameObject, false);
    }

    /// <summary>
    /// 显示传送门
    /// </summary>
    public void ShowWormhold()
    {
        if (!QualityManager.IsQualityEnabled) return;
        var tankPos = Singleton<PlayerController>.Instance.transform;
        // The offset uses world axes, not the tank's facing, so a tank at (0, 0, 100) puts the
        // wormhole at (0, 5.4, 129).
        Wormhole.transform.position = tankPos.position + Vector3.forward * 29 + Vector3.up * 5.4f;
        ObjectUtil.SetActiveRecursive(Wormhole, true);
    }

    public void ShowGateway(Transform trans)
    {
        if (!QualityManager.IsQualityEnabled) return;

        GatewayBegin.Clear();
        GatewayBegin.transform.position = trans.transform.position + Vector3.forward * 45;
        ObjectUtil.SetActiveRecursive(GatewayBegin.gameObject, true);
        GatewayBegin.Play();

        // Invoke finds the method by its name string, so renaming ShowGatewayAfter stops the
        // gateway from appearing without any compile error.
        Invoke("ShowGatewayAfter", 0.1f);
    }

    void ShowGatewayAfter()
    {
        Gateway.transform.position = GatewayBegin.transform.position + Vector3.forward * 5;
        ObjectUtil.SetActiveRecursive(Gateway, true);
    }

    public void HideGateway()
    {
        ObjectUtil.SetActiveRecursive(Gateway, false);
    }

    public void HideWormhold()
    {
        ObjectUtil.SetActiveRecursive(Wormhole, false);
    }
    #endregion
}
