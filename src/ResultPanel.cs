using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level-clear screen: score and level, Next through the wormhole, Back to the menu, a rewarded
/// video for coins, a rewarded video for a 24-hour trial of a locked ship, and a button that opens
/// the ship shop on that ship.
/// </summary>
public class ResultPanel : MonoBehaviour
{
    public TextLabel ScoreLabel;

    public TextLabel LevelLabel;

    public TextLabel CoinLabel;

    public GameObject CoinVideoBtn;

    public GameObject ShipOfferObj;

    public SpriteWidget ShipIcon;

    public TextLabel ShipNameLabel;

    public GameObject ShipVideoBtn;

    public GameObject ShipBuyBtn;

    // The locked ship offered on this screen, or null when every available ship is usable.
    private ShipData OfferShip;

    /// <summary>
    /// Called by GameManager.EnableLevelClearScreeen before the level number is raised, so the
    /// saved level is still the one just cleared.
    /// </summary>
    public void ShowUI()
    {
        UIManager.CurrentUIType = UIManager.UIType.ResultUI;
        ObjectUtil2.SetActive(base.gameObject, true);
        Singleton<SoundManager>.Instance.PlaySuccessSound();
        ScoreLabel.text = Singleton<GameManager>.Instance.Score.ToString();
        LevelLabel.text = "SPACE " + SaveData.GetCurLevel().ToString();
        CoinLabel.text = SaveData.GetCurCoin().ToString();

        bool videoReady = Platform.Instance.IsUnityAdsReady;
        ObjectUtil2.SetActive(CoinVideoBtn, videoReady);

        OfferShip = FindOfferShip();
        if (OfferShip != null)
        {
            ObjectUtil2.SetActive(ShipOfferObj, true);
            ShipIcon.spriteName = OfferShip.IconName;
            ShipNameLabel.text = OfferShip.m_Name;
            ObjectUtil2.SetActive(ShipBuyBtn, true);
            // A running trial is not replaced: its ship is the current one and falls back only
            // when its own 24 hours end.
            ObjectUtil2.SetActive(ShipVideoBtn, videoReady && !IsTrialRunning());
        }
        else
        {
            ObjectUtil2.SetActive(ShipOfferObj, false);
            ObjectUtil2.SetActive(ShipVideoBtn, false);
            ObjectUtil2.SetActive(ShipBuyBtn, false);
        }

        // One-time prompt: RateDialog.ShowUI saves the rate state, and its close returns the back
        // key to this screen.
        if (SaveData.GetRateState() == 0)
        {
            Singleton<UIManager>.Instance.uirate.ShowUI();
        }
    }

    public void CloseUI()
    {
        ObjectUtil2.SetActive(base.gameObject, false);
    }

    /// <summary>
    /// The first available ship (unlock type not -1) that is neither owned nor on trial.
    /// </summary>
    private ShipData FindOfferShip()
    {
        List<ShipData> shipList = ConfigData.GetShipDataList();
        for (int i = 0; i < shipList.Count; i++)
        {
            if (shipList[i].m_UnlockType != -1 && SaveData.GetShipState(shipList[i].ID) == 0 &&
                SaveData.GetFreeUsePlayer() != int.Parse(shipList[i].ID))
            {
                return shipList[i];
            }
        }
        return null;
    }

    private bool IsTrialRunning()
    {
        return SaveData.GetFreeUsePlayer() != -1 && !SaveData.IsFinishFreeUse();
    }

    public void OnClickNextBtn()
    {
        Singleton<SoundManager>.Instance.PlayButtonSound();
        if (ShipVideoBtn.activeSelf)
        {
            FlurryEvents.ResultVideo_ClickNext();
        }
        if (ShipBuyBtn.activeSelf)
        {
            FlurryEvents.ResultShip_ClickNext();
        }
        CloseUI();
        UIManager.CurrentUIType = UIManager.UIType.GameUI;
        Singleton<GameManager>.Instance.PlayStartFromWormhold();
    }

    public void OnclickBackBtn()
    {
        Singleton<SoundManager>.Instance.PlayButtonSound();
        if (Singleton<GameManager>.Instance.ShowInterstitialAds())
        {
            StartCoroutine(PlayBackstartEffect());
        }
        else
        {
            Singleton<UIManager>.Instance.uiblack.PlayBlackTransition(ReturnToMenu);
        }
    }

    private IEnumerator PlayBackstartEffect()
    {
        float time = 0f;
        while (time < 0.2f)
        {
            yield return 0;
            time += Time.deltaTime;
        }
        Singleton<UIManager>.Instance.uiblack.PlayBlackTransition(ReturnToMenu);
    }

    /// <summary>
    /// The level-clear scene already is the start scene (start camera, wormhole open), so the menu
    /// opens over it with the level and score shown, and its Play goes on to the next level. The
    /// run's score is kept for that; the best score is saved now.
    /// </summary>
    private void ReturnToMenu()
    {
        CloseUI();
        SaveData.SetBestScore(Singleton<GameManager>.Instance.Score);
        Singleton<GameManager>.Instance.CheckShipState(ShipData.ShipCheckType.Score);
        Singleton<UIManager>.Instance.uimenu.SetShowLevel(true);
        Singleton<UIManager>.Instance.uimenu.ShowUI();
    }

    public void OnClickCoinVideoBtn()
    {
        Singleton<SoundManager>.Instance.PlayButtonSound();
        FlurryEvents.ResultCoin_ClickVideo();
        Platform.Instance.OnUnityAdsFinished = new RewardVideoCallback(OnCoinVideoFinished);
        Singleton<GameManager>.Instance.ShowRewardVideo();
    }

    private void OnCoinVideoFinished(bool success)
    {
        if (success)
        {
            // SetCoin adds to the cached total, so the total is loaded first.
            SaveData.GetCurCoin();
            SaveData.SetCoin(SkyManager.videoRewardCoin);
            CoinLabel.text = SaveData.GetCurCoin().ToString();
            // One coin video per result screen.
            ObjectUtil2.SetActive(CoinVideoBtn, false);
        }
        Singleton<GameManager>.Instance.RewardedVideoDisplayed(success);
    }

    public void OnClickShipVideoBtn()
    {
        if (OfferShip == null)
        {
            return;
        }
        Singleton<SoundManager>.Instance.PlayButtonSound();
        FlurryEvents.ResultVideo_ClickVideo();
        Platform.Instance.OnUnityAdsFinished = new RewardVideoCallback(OnShipVideoFinished);
        Singleton<GameManager>.Instance.ShowRewardVideo();
    }

    /// <summary>
    /// A watched video starts the 24-hour trial and makes the ship the current one;
    /// GameManager.CheckFreeUse ends it and falls back to an owned ship.
    /// </summary>
    private void OnShipVideoFinished(bool success)
    {
        if (success && OfferShip != null)
        {
            int shipId = int.Parse(OfferShip.ID);
            SaveData.SetFreeUsePlayer(shipId);
            SaveData.SetFreeUseStartTime(DateTime.Now.Ticks.ToString());
            Singleton<PlayerController>.Instance.ChangePlayer(shipId);
            ObjectUtil2.SetActive(ShipVideoBtn, false);
        }
        Singleton<GameManager>.Instance.RewardedVideoDisplayed(success);
    }

    public void OnClickBuyShipBtn()
    {
        if (OfferShip == null)
        {
            return;
        }
        Singleton<SoundManager>.Instance.PlayButtonSound();
        FlurryEvents.ResultShip_ClickBuyShip();
        Singleton<UIManager>.Instance.uiblack.PlayBlackTransition(OpenShipShop);
    }

    /// <summary>
    /// The best score is saved now, as Back does; the shop opened with a ship id returns to the
    /// menu with the level shown when it closes.
    /// </summary>
    private void OpenShipShop()
    {
        CloseUI();
        SaveData.SetBestScore(Singleton<GameManager>.Instance.Score);
        Singleton<GameManager>.Instance.CheckShipState(ShipData.ShipCheckType.Score);
        Singleton<UIManager>.Instance.uicharacter.ShowUI(OfferShip.ID);
    }
}
