// Stand-in for the Unity engine (headless, deterministic): AndroidJavaClass/AndroidJavaObject and the game's Java activity (AndroidActivity), which answers each call Platform.cs makes.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string m_className;
        /// <summary>
        /// In this stub, the arguments are ignored and no Java object is made; only the class name
        /// is kept. Unity builds the Java object with them.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { m_className = className; }

        /// <summary>
        /// In this stub, calls go to AndroidActivity.Handle instead of Java through JNI as in
        /// Unity.
        /// </summary>
        public void Call(string methodName, params object[] args) => AndroidActivity.Handle(this, methodName, args);
        public ReturnType Call<ReturnType>(string methodName, params object[] args)
            => ConvertTo<ReturnType>(AndroidActivity.Handle(this, methodName, args));
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            // Only UnityPlayer.currentActivity is known in this stub. Any other field logs a
            // warning and gives the default, where Unity reads the Java static field.
            if (m_className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(FieldType) == typeof(AndroidJavaObject))
                return (FieldType)(object)AndroidActivity.Activity;
            Debug.LogWarning($"AndroidJavaObject: no static field {m_className}.{fieldName}");
            return default;
        }
        /// <summary>
        /// In this stub, Dispose does nothing; Unity's releases the Java reference.
        /// </summary>
        public void Dispose() { }

        static T ConvertTo<T>(object value)
        {
            if (value == null) return default;
            if (value is T t) return t;
            return (T)System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>
    /// The game's Java side, host-facing. Billing never sells; ads are ready unless the host says otherwise;
    /// a shown video or interstitial reports back one frame later through UnitySendMessage("Platform", ...).
    /// Everything the player would notice is recorded in Events, in order.
    /// </summary>
    public static class AndroidActivity
    {
        public static bool VideoReady = true;
        /// <summary>A shown video reports VideoAdsSkipCallBack instead of VideoAdsClosedCallBack.</summary>
        public static bool VideoSkipped = false;
        public static bool InterstitialReady = true;
        /// <summary>Milliseconds the splash lasts on the engine clock (internalGetTimeLeft counts it down to 0).</summary>
        public static long SplashMilliseconds = 500;
        public static readonly List<string> Events = new List<string>();

        // The Java side keeps these across runs (as its shared preferences would), in <persistentDataPath>/activity.txt.
        static bool? s_notificationOn, s_adsFree;
        static string StateFile => System.IO.Path.Combine(EngineHost.PersistentDataPath, "activity.txt");
        static bool NotificationOn { get { LoadState(); return s_notificationOn.Value; } set { LoadState(); s_notificationOn = value; SaveState(); } }
        static bool AdsFree { get { LoadState(); return s_adsFree.Value; } set { LoadState(); s_adsFree = value; SaveState(); } }
        static void LoadState()
        {
            if (s_notificationOn != null) return;
            string text = System.IO.File.Exists(StateFile) ? System.IO.File.ReadAllText(StateFile) : "";
            s_notificationOn = !text.Contains("notification=off");
            s_adsFree = text.Contains("adsfree=on");
        }
        static void SaveState()
        {
            System.IO.Directory.CreateDirectory(EngineHost.PersistentDataPath);
            System.IO.File.WriteAllText(StateFile, $"notification={(s_notificationOn.Value ? "on" : "off")}\nadsfree={(s_adsFree.Value ? "on" : "off")}\n");
        }
        internal static readonly AndroidJavaObject Activity = new AndroidJavaObject("currentActivity");

        /// <summary>The events recorded since the last call, in order.</summary>
        public static List<string> TakeEvents()
        {
            var list = new List<string>(Events);
            Events.Clear();
            return list;
        }

        /// <summary>Finds the GameObject with that name and sends it the message, as the Java side's UnitySendMessage does.</summary>
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            var go = EngineHost.Find(objectName);
            if (go == null) { Debug.LogWarning($"UnitySendMessage: no object named {objectName}"); return; }
            go.SendMessage(methodName, message);
        }

        static string S(object[] a, int i) => a != null && i < a.Length ? System.Convert.ToString(a[i], CultureInfo.InvariantCulture) : "";
        static string OnOff(object[] a) => a != null && a.Length > 0 && a[0] is bool b && b ? "on" : "off";

        internal static object Handle(AndroidJavaObject target, string method, object[] args)
        {
            if (target != Activity) { Debug.LogWarning($"AndroidJavaObject {target.m_className}: call {method} ignored"); return null; }
            switch (method)
            {
                case "internalCreateBilling": return null;
                case "internalBilling": Events.Add("billing " + S(args, 0)); return null;
                case "setAdsFree": AdsFree = args.Length > 0 && args[0] is bool af && af; Events.Add("billing ads-free " + OnOff(args)); return null;
                case "internalIsAdsFree": return AdsFree;
                case "internalShowAdsBanner": if (!AdsFree) Events.Add("banner show"); return null;
                case "internalHideAdsBanner": Events.Add("banner hide"); return null;
                case "setCanShowBanner": return null;
                case "internalShowInterstitialAdsReady": return InterstitialReady && !AdsFree; // an ads-free buyer sees no ads
                case "internalShowAdsInterstitial":
                    Events.Add("interstitial");
                    EngineHost.NextFrame(() => UnitySendMessage("Platform", "InterstitialAdCallBack", "interstitial"));
                    return null;
                case "internalIsVideoAdsReady": return VideoReady;
                case "internalShowVideoAds":
                    Events.Add("video");
                    bool skipped = VideoSkipped;
                    EngineHost.NextFrame(() => UnitySendMessage("Platform", skipped ? "VideoAdsSkipCallBack" : "VideoAdsClosedCallBack", "reward"));
                    return null;
                case "internalGetTimeLeft": return Math.Max(0L, SplashMilliseconds - (long)Math.Round(Engine.s_time * 1000));
                case "internalHideFakeLoading": return null;
                case "internalRating": Events.Add("rating"); return null;
                case "flurryLogEvent": Events.Add("analytics " + S(args, 0)); return null;
                case "flurryLogEventMap": Events.Add($"analytics {S(args, 0)} {S(args, 1)} {S(args, 2)}"); return null;
                case "getModel": return SystemInfo.deviceModel;
                case "shareImage": Events.Add("share " + S(args, 0)); return null;
                case "showToastLong":
                case "showToastShort": Events.Add("toast " + S(args, 0)); return null;
                case "getPhoneMemory": return (long)SystemInfo.systemMemorySize;
                case "getAPILevel": return 30;
                case "setNotificationStatus":
                    NotificationOn = args.Length > 0 && args[0] is bool on && on;
                    Events.Add("notification-status " + OnOff(args));
                    return null;
                case "isNotificationOn": return NotificationOn;
                case "setNotificationAlarm":
                    Events.Add($"notification-alarm {S(args, 0).ToLowerInvariant()} {S(args, 1)} {S(args, 2)}");
                    return null;
                case "ClearNotification": Events.Add("notification-clear"); return null;
                case "Vibrate": Events.Add("vibrate"); return null;
                case "VibrateBig": Events.Add("vibrate-big"); return null;
                default:
                    Debug.LogWarning($"Android activity: unknown call {method}");
                    return null;
            }
        }
    }
}
