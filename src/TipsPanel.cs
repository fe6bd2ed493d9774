using UnityEngine;

/// <summary>
/// In-game tips layer: the bonus-time banner at the start of a bonus stage, and a full-screen
/// collider that swallows touches while a ship's unlock animation plays.
/// </summary>
public class TipsPanel : MonoBehaviour
{
    public GameObject BounsTimeObj;

    public ScaleTween BounsTimeAnima;

    public GameObject ColliderObj;

    private float BounsTimeShowTime = 2f;

    public void PlayBounsTime()
    {
        ObjectUtil2.SetActive(base.gameObject, true);
        ObjectUtil2.SetActive(BounsTimeObj, true);
        BounsTimeAnima.PlayFowardFromBeginning();
        // A second banner before the first hides restarts the wait, so it never hides early.
        CancelInvoke("HideBounsTime");
        Invoke("HideBounsTime", BounsTimeShowTime);
    }

    private void HideBounsTime()
    {
        ObjectUtil2.SetActive(BounsTimeObj, false);
        HideIfEmpty();
    }

    public void ShowCollider()
    {
        ObjectUtil2.SetActive(base.gameObject, true);
        ObjectUtil2.SetActive(ColliderObj, true);
    }

    public void HideCollider()
    {
        ObjectUtil2.SetActive(ColliderObj, false);
        HideIfEmpty();
    }

    /// <summary>
    /// The layer itself is shown only while the banner or the blocker is.
    /// </summary>
    private void HideIfEmpty()
    {
        if (!BounsTimeObj.activeSelf && !ColliderObj.activeSelf)
        {
            ObjectUtil2.SetActive(base.gameObject, false);
        }
    }
}
