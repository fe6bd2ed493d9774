// Stand-in for the Unity engine (headless, deterministic): Time, Input, KeyCode, Debug, Application, AsyncOperation, Screen, SystemInfo, QualitySettings.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>The frame clock: 60 fixed frames a second.</summary>
    public static class Time
    {
        public static float deltaTime => Engine.FrameTime * Engine.s_timeScale;
        public static float smoothDeltaTime => deltaTime;
        public static float unscaledDeltaTime => Engine.FrameTime;
        public static float fixedDeltaTime { get => Engine.FrameTime; set { } }
        public static float time => (float)Engine.s_time;
        public static float fixedTime => (float)Engine.s_time;
        public static float unscaledTime => (float)Engine.s_unscaledTime;
        public static float realtimeSinceStartup => (float)Engine.s_unscaledTime;
        public static float timeSinceLevelLoad => (float)Engine.s_time;
        public static int frameCount => Engine.s_frameCount;
        public static float timeScale { get => Engine.s_timeScale; set => Engine.s_timeScale = Math.Max(0f, value); }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319, Mouse0 = 323,
    }

    /// <summary>Mouse button 0 and keys as the host sets them through EngineHost.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_pendingKeys = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        static bool s_prevHeld, s_down, s_up;

        internal static void BeginFrame()
        {
            bool held = EngineHost.MouseHeld;
            s_down = held && !s_prevHeld;
            s_up = !held && s_prevHeld;
            s_prevHeld = held;
            s_keysDown = new HashSet<KeyCode>(s_pendingKeys);
            s_pendingKeys.Clear();
        }

        public static bool GetMouseButton(int button) => button == 0 && EngineHost.MouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_down;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_up;
        public static Vector3 mousePosition => EngineHost.MousePosition;
        public static bool GetKeyDown(KeyCode key) => s_keysDown.Contains(key);
        public static bool GetKey(KeyCode key) => s_keysDown.Contains(key);
        public static bool anyKeyDown => s_keysDown.Count > 0 || s_down;
        public static int touchCount => 0;
    }

    /// <summary>Log messages go to standard error.</summary>
    public static class Debug
    {
        public static bool isDebugBuild => false;
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0) { }
    }

    public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        public static string dataPath => EngineHost.DataPath;
        public static string persistentDataPath => EngineHost.PersistentDataPath;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isMobilePlatform => true;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static int loadedLevel => Engine.s_loadedLevel;

        /// <summary>At the start of the next frame: destroys the scene's root objects (but DontDestroyOnLoad ones), builds scene <c>index</c> through EngineHost.SceneLoader, then the operation is done.</summary>
        public static AsyncOperation LoadLevelAsync(int index) => Engine.RequestScene(index);
        public static void LoadLevel(int index) => Engine.RequestScene(index);

        /// <summary>Ends the run: EngineHost.QuitRequested is set and PlayerPrefs are saved (the host calls EngineHost.Shutdown).</summary>
        public static void Quit()
        {
            EngineHost.QuitRequested = true;
            PlayerPrefs.Save();
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_isDone;
        internal float m_progress;
        public bool isDone => m_isDone;
        public float progress => m_progress;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }

    public enum SleepTimeout { NeverSleep = -1, SystemSetting = -2 }

    public static class Screen
    {
        internal static int s_width = 1080, s_height = 1920;
        public static int width => s_width;
        public static int height => s_height;
        public static float dpi => 420f;
        public static int sleepTimeout { get; set; } = (int)SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        public static int systemMemorySize => EngineHost.LowMemoryDevice ? 400 : 6144;
        public static int graphicsMemorySize => EngineHost.LowMemoryDevice ? 128 : 2048;
        public static string deviceModel => "StandIn";
        public static string deviceName => "StandIn";
        public static string operatingSystem => "Android OS 11 / API-30";
        public static int processorCount => EngineHost.LowMemoryDevice ? 2 : 8;
    }

    public static class QualitySettings
    {
        static int s_level = 2;
        public static int antiAliasing { get; set; } = 2;
        public static int vSyncCount { get; set; }
        public static string[] names => new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        public static int GetQualityLevel() => s_level;
        public static void SetQualityLevel(int index) => SetQualityLevel(index, true);
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => s_level = Math.Max(0, Math.Min(5, index));
    }
}
