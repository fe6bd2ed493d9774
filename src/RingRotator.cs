/*
 * Moves one ring built by RingManager with DOTween: GoUp lifts it to local y 0.12 over one second,
 * RewardNext turns it in 10-degree steps from SetRewardStart's 5 degrees, and GoDown destroys its
 * object. Each tween method first kills the transform's running tweens, so a new move replaces the
 * old one.
 */
using UnityEngine;
using DG.Tweening;

public class RingRotator : RingBase
{

    #region Public Methods

    /// <summary>
    /// 改变材质, Change border material
    /// </summary>
    /// <param name="BorderMat"></param>
    public void ChangeMat(Material BorderMat)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).GetComponent<MeshRenderer>().sharedMaterial = BorderMat;
        }
    }


    #endregion
    #region Move

    public void RingScaleAnimation() {
        transform.DOKill(false);
        base.transform.localScale = new Vector3(0.05f, 0.05f, 1f);
        transform.DOScale(new Vector3(0.64f, 0.64f, 1f), 0.05f).SetEase(Ease.InOutBounce);
    }


    /// <summary>
    /// 从地下升上来的动画
    /// </summary>
    public void GoUp()
    {
        transform.DOKill(false);
        Vector3 target = transform.localPosition;
        target.y = yPos;
        transform.DOLocalMove(target, 1f, false).SetEase(Ease.Linear);
    }


    public void SetRewardStart() {
        YRotateStart = 5f;
        transform.localEulerAngles = Vector3.up * YRotateStart;
    }


    public void RewardNext(int dir) {
        // The target angle accumulates: from 5, dir -1 gives -5 and then -15, so a quick second
        // call still lands on the correct 10-degree step.
        YRotateStart += dir * 10f;
        transform.DOKill(false);
        transform.DOLocalRotate(YRotateStart * Vector3.up, 0.1f);

    }


    public void GoDown()
    {
        // Destroys the object at once; RingManager's list keeps the null entry until ClearRings
        // runs.
        Object.Destroy(gameObject);
    }


    private bool isRingRenderEnable = true;

    private float yPos = 0.12f;

    private float YRotateStart;
    #endregion
}
