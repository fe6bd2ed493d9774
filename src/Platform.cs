#if UNITY_ANDROID
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class Platform : MonoBehaviour  {
    public static string[] coinSkus = { "double_coins", "remove_ads" };
    public static bool[] adsFree = { false, true };
    public static bool IsHaveshowFakeLoadingover = false;

    static int bonusCount = 0; //GetBonusCount的时候int--，不影响bonusCount的值
    static string bonusTime = "0"; //GetBonusCount的时候days--，不影响bonusCount的值
    const long XDAY = 60 * 60 * 24;//getBonusCount 再次点击

    //内购商品成功事件，标识普通事件与Ads
    const int DOUBLE_GOLF = 0;
    const int ADS_GOLF = 1;

    //Billing
    PurchaseSuccessHandler onPurcasePackageSuccess;
    public FullScreenExitHandler onFullSCreenExitClosed;

    public void RegisterOnPurchaseListener(PurchaseSuccessHandler listener)
    {
        onPurcasePackageSuccess += listener;
    }

    public void UnRegisterOnPurchaseListener(PurchaseSuccessHandler listener)
    {
        onPurcasePackageSuccess -= listener;
    }

    public void OnPurchaseSuccess(string skuId)
    {
        if (skuId == null)
            return;
        if (onPurcasePackageSuccess != null)
        {
            onPurcasePackageSuccess(skuId);
        }
        for (int i = 0; i < coinSkus.Length; ++i)
        {
            if (skuId.Equals(coinSkus[i]))
            {
                if (adsFree[i])
                {
                    SetAdsFree();
                }
                break;
            }
        }
    }

    private static Platform _instance;
    public static Platform Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(Platform)) as Platform;

                if (_instance == null)
                {
                    _instance = new GameObject("Platform").AddComponent<Platform>();
                    //不随着场景的改变而改变  
                    DontDestroyOnLoad(_instance.gameObject);
                }
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Init();
    }

    int timecount = 0;
    void Update()
    {
        if (!IsHaveshowFakeLoadingover){
            timecount++;
            if (GetTimeLeft()<= 0 && timecount >10)
            {
                IsHaveshowFakeLoadingover = true;
                HideFakeLoading();
            }
                
                
        }
    }

  public  static AndroidJavaClass JavaClass;
    public static AndroidJavaObject currentActivity;

    void Init()
    {
        if (Debug.isDebugBuild)
        {
            currentActivity = null;
            return;
        }
        if (currentActivity == null)
        {
            JavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            currentActivity = JavaClass.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }

    public void CreateBilling()
    {
#if !UNITY_EDITOR
        if (currentActivity != null)
        {
            currentActivity.Call("internalCreateBilling", string.Join("#", coinSkus));
        }
#endif
    }

    public static void Billing(string skuid)
    {
#if !UNITY_EDITOR
        if (currentActivity != null)
        {
            currentActivity.Call("internalBilling", skuid);
        }
#endif
    }

    public static void ShowFeatureView()
    {
        SetCanShowFeatureView(true);
#if !UNITY_EDITOR
        if (currentActivity != null)
        {
            currentActivity.Call("internalShowAdsBanner");
        }
#endif
    }

    public static void HideFeatureView()
    {
        SetCanShowFeatureView(false);
#if !UNITY_EDITOR
        if (currentActivity != null)
        {
            currentActivity.Call("internalHideAdsBanner");
        }
#endif
    }

    public static void SetCanShowFeatureView(bool isCanShow)
    {
#if !UNITY_EDITOR
        if (currentActivity != null)
        {
            currentActivity.Call("setCanShowBanner", isCanShow);
        }
#endif
    }

    public static bool IsShowInterstitialAdsReady()
    {
#if UNITY_EDITOR
        return false;
#else
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("internalShowInterstitialAdsReady");
        }
        else
        {
            return false;
        }
#endif
    }

    public static void ShowAdsInterstitial()
    {
#if !UNITY_EDITOR
        if (currentActivity != null)
        {
			currentActivity.Call("internalShowAdsInterstitial");
        }
#endif
    }

    public static bool IsAdsFree()
    {
#if UNITY_EDITOR
        return false;
#else
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("internalIsAdsFree");
        }
        else
        {
            return false;
        }
#endif
    }

    public static void SetAdsFree()
    {
#if !UNITY_EDITOR
        if (currentActivity != null)
        {
            currentActivity.Call("setAdsFree", true);
        }
#endif
    }

    public static long GetTimeLeft()
    {
#if UNITY_EDITOR
        return -1;
#else
        if (currentActivity != null)
        {
            return currentActivity.Call<long>("internalGetTimeLeft");
        }
        else
        {
            return -1;
        }
#endif
    }

    public static void HideFakeLoading()
    {
#if !UNITY_EDITOR
        if (currentActivity != null)
        {
            currentActivity.Call("internalHideFakeLoading");
        }
#endif
    }


    /// <summary>
    /// 获取服务端时间，单位秒
    /// </summary>
    /// <returns></returns>
    public static long GetServerTime()
    {
        return DateTime.Now.Ticks / 10000000;
    }

    public static void Rating()
    {
#if !UNITY_EDITOR
        if (currentActivity != null)
        {
            currentActivity.Call("internalRating");
        }
#endif
    }

    public static void FlurryLogEvent(string eventName)
    {
#if !UNITY_EDITOR
        if (currentActivity != null)
        {
            currentActivity.Call("flurryLogEvent", eventName);
        }
#endif
    }

    public static void FlurryLogEventMap(string title, string name, string value)
    {
#if !UNITY_EDITOR
        if (currentActivity != null)
        {
            currentActivity.Call("flurryLogEventMap", title, name, value);
        }
#endif
    }

    public static int GetBonusAlreadyGot()
    {
        return bonusCount;
    }

    public static int GetBonusCount()
    {
        long current = GetServerTime();
        if (current <= 0)
            return -1;

        long past = 0;
        if (!long.TryParse(bonusTime, out past))
        {
            past = current;
        }

        long daysOffine =  ( current / XDAY - past / XDAY) ;
        Debug.Log("days: "+ past + "  " + current + "  " + daysOffine + "   " + bonusCount);
        if (bonusCount == -1)
            return 0;

        return daysOffine < 1? -1: bonusCount + 1;
    }

    public static void SetBonusCount()
    {
        long current = GetServerTime();
        if (current <= 0)
            return;

        long past = 0;
        if (!long.TryParse(bonusTime, out past))
        {
            past = current;
        }

        long daysOffine = (current / XDAY - past / XDAY);
        Debug.Log("days: " + past + "  " + current + "  " + daysOffine);
        if (bonusCount == -1)
        {
            bonusCount = 0;
            bonusTime = current.ToString();
            PlayerPrefs.SetInt("BonusCount", bonusCount);
            PlayerPrefs.SetString("BonusTime", bonusTime);
        }
        else if (daysOffine > 0)
        {
            bonusCount++;
            bonusTime = current.ToString();
            PlayerPrefs.SetInt("BonusCount", bonusCount);
            PlayerPrefs.SetString("BonusTime", bonusTime);
        }
    }

    public static string GetPhoneModel()
    {
#if !UNITY_EDITOR
        if (currentActivity != null)
        {
            return currentActivity.Call<string>("getModel");
        }
        else
#endif
        {
            return String.Empty;
        }
    }

	public static void ShareImage(string imagePath, string text, int extraData)
	{
#if !UNITY_EDITOR
		if (currentActivity != null)
		{
			currentActivity.Call("shareImage", imagePath, text, extraData);
		}
#endif
    }

    public static void ToastLong(string toastString)
    {
#if !UNITY_EDITOR
        if (currentActivity != null)
        {
            currentActivity.Call("showToastLong", toastString);
        }
#endif
    }

    public static void ToastShort(string toastString)
    {
#if !UNITY_EDITOR
        if (currentActivity != null)
        {
            currentActivity.Call("showToastShort", toastString);
        }
#endif
    }

    public IEnumerator TakeScreenshot(Action onStart, Action<string> onFinish)
    {
        if (onStart != null) onStart();

        //We should only read the screen buffer after rendering is complete
        yield return new WaitForEndOfFrame();

        ToastLong("Wait a moment, we are taking a photo..");
        //Create a Texture2D with the size of the rendered image on the screen

        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

        //Read the image from the pixels of the screen.
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        //Encode the bitmap as a PNG
        byte[] screenshot = tex.EncodeToPNG();
        Destroy(tex);

        //Save the screenshot image to the persistent data path
        string imagePath = Application.persistentDataPath + "/" + DateTime.Now.ToFileTime().ToString() + ".png";
        File.WriteAllBytes(imagePath, screenshot);

        if (onFinish != null) onFinish(imagePath);

    }

    public static long GetPhoneMemory()
    {
#if !UNITY_EDITOR
        if (currentActivity != null)
        {
            return currentActivity.Call<long>("getPhoneMemory");
        }
        else
#endif
        {
            return 400;
        }
    }

    public static int GetAPILevel()
    {
#if !UNITY_EDITOR
        if (currentActivity != null)
        {
            return currentActivity.Call<int>("getAPILevel");
        }
        else
#endif
        {
            return 20;
        }
    }

    public static void SetNotificationStatus(bool isNotificationOn)
    {
#if !UNITY_EDITOR
        if (currentActivity != null)
        {
            currentActivity.Call("setNotificationStatus", isNotificationOn);
        }
#endif
    }

    public static bool IsNotificationOn()
    {
#if UNITY_EDITOR
        return true;
#else
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("isNotificationOn");
        }
        else
        {
            return true;
        }
#endif
    }

    public static void SetNotificationAlarm(bool isNextDay, int info, int randomTime)
    {
#if !UNITY_EDITOR
        if (currentActivity != null)
        {
            currentActivity.Call("setNotificationAlarm", isNextDay, info,randomTime);
        }
#endif
    }

    public static void ClearNotification()
    {
#if !UNITY_EDITOR
        if (currentActivity != null)
        {
            currentActivity.Call("ClearNotification");
        }
#endif
    }

    public static void Vibrate()
    {
        if (!SaveData.GetVibrateState()) {
            return;
        }
#if !UNITY_EDITOR
        if (currentActivity != null)
        {
            currentActivity.Call("Vibrate");
        }
#endif
    }


    public static void VibrateBig()
    {
        if (!SaveData.GetVibrateState()) {
            return;
        }
#if !UNITY_EDITOR
        if (currentActivity != null)
        {
            currentActivity.Call("VibrateBig");
        }
#endif
    }

    public void OnApplicationQuit()
    {
        Destroy(gameObject);
        _instance = null;
    }

    public RewardVideoCallback OnUnityAdsFinished;
    public RewardVideoCallback OnUnityAdsStateChange;

    public void VideoAdsReadyCallBack()
    {
        if (OnUnityAdsStateChange != null)
            OnUnityAdsStateChange(true);
    }

    public void VideoAdsSkipCallBack(string adsVideoType)
    {
        if (OnUnityAdsFinished != null)
        {
            OnUnityAdsFinished(false);
            Platform.FlurryLogEventMap("VideoAds", "Skip", adsVideoType);
        }
    }

    public void VideoAdsClosedCallBack(string adsVideoType)
    {
        if (OnUnityAdsFinished != null)
        {
            OnUnityAdsFinished(true);
            Platform.FlurryLogEventMap("VideoAds", "Finish", adsVideoType);
        }
    }

    public void InterstitialAdCallBack(string adstr)
    {
        Singleton<GameManager>.Instance.InterstitialDisplayed();
    }

    public bool IsUnityAdsReady
    {
        get
        {
#if UNITY_EDITOR
            return false;
#else
            if (currentActivity != null)
            {
                return currentActivity.Call<bool>("internalIsVideoAdsReady");
            }
            return false;
#endif
        }
    }

    //Show unity ads video
    public void ShowUnityAds()
    {
#if !UNITY_EDITOR
        if (currentActivity != null)
        {
            currentActivity.Call("internalShowVideoAds");
        }
#endif
    }


    public void OnBillSuccessed(string goods)
    {
        int whichGoods = -1;
        for (int i = 0; i < coinSkus.Length; ++i)
        {
            if (goods == coinSkus[i])
            {
                whichGoods = i;
            }
        }

        if (whichGoods == -1)
            return;

        if (adsFree[whichGoods])
        {
            SetAdsFree();
        }

        switch (whichGoods)
        {
            case DOUBLE_GOLF:
                break;

            case ADS_GOLF:
                SetAdsFree();
                HideFeatureView();
                break;

            default:
                break;
        }


    }

}
#endif
