// Stand-in for the Unity engine (headless, deterministic): Time, Input, KeyCode, Debug, Application, AsyncOperation, Screen, SystemInfo, QualitySettings.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>The frame clock: 60 fixed frames a second.</summary>
    public static class Time
    {
        public static float deltaTime => Engine.FrameTime;
        public static float smoothDeltaTime => deltaTime;
        public static float time => (float)Engine.s_time;
        public static float unscaledTime => (float)Engine.s_time;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
    }

    /// <summary>Mouse button 0 and keys as the host sets them through EngineHost.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_pendingKeys = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();

        internal static void BeginFrame()
        {
            s_keysDown = new HashSet<KeyCode>(s_pendingKeys);
            s_pendingKeys.Clear();
        }

        public static bool GetMouseButton(int button) => button == 0 && EngineHost.MouseHeld;
        public static Vector3 mousePosition => EngineHost.MousePosition;
        public static bool GetKeyDown(KeyCode key) => s_keysDown.Contains(key);
    }

    /// <summary>Log messages go to standard error.</summary>
    public static class Debug
    {
        public static bool isDebugBuild => false;
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }


    public static class Application
    {
        public static string dataPath => EngineHost.DataPath;
        public static string persistentDataPath => EngineHost.PersistentDataPath;

        /// <summary>At the start of the next frame: destroys the scene's root objects (but DontDestroyOnLoad ones), builds scene <c>index</c> through EngineHost.SceneLoader, then the operation is done.</summary>
        public static AsyncOperation LoadLevelAsync(int index) => Engine.RequestScene(index);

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
    }


    public static class Screen
    {
        internal static int s_width = 1080, s_height = 1920;
        public static int width => s_width;
        public static int height => s_height;
    }

    public static class SystemInfo
    {
        public static int systemMemorySize => EngineHost.LowMemoryDevice ? 400 : 6144;
        public static int graphicsMemorySize => EngineHost.LowMemoryDevice ? 128 : 2048;
        public static string deviceModel => "StandIn";
    }

    public static class QualitySettings
    {
        static int s_level = 2;
        public static int antiAliasing { get; set; } = 2;
        public static int GetQualityLevel() => s_level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => s_level = Math.Max(0, Math.Min(5, index));
    }
}
