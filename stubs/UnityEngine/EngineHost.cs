// Stand-in for the Unity engine (headless, deterministic): EngineHost, the host-facing control of the engine (paths, device, scenes, frames, input, quit).
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Application.dataPath: the absolute path of the repo's Assets/ (found upward from the working directory by default).</summary>
        public static string DataPath { get; set; } = FindAssets();
        /// <summary>Application.persistentDataPath: where PlayerPrefs and screenshots go.</summary>
        public static string PersistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "standin-persistent");
        /// <summary>When true SystemInfo reports a weak device (400 MB RAM, 128 MB graphics) instead of a current phone.</summary>
        public static bool LowMemoryDevice { get; set; }
        /// <summary>Builds scene <c>index</c> (used by Application.LoadLevelAsync, inside BuildScene).</summary>
        public static Action<int> SceneLoader { get; set; }
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>Runs build with Awake deferred: afterwards every behaviour created during it on an active object gets Awake then OnEnable, in creation order.</summary>
        public static void BuildScene(Action build) => Engine.BuildScene(build);

        /// <summary>One frame of 1/60 s.</summary>
        public static void Step() => Engine.Step();

        /// <summary>Called once a frame after Update and the coroutines (DOTween advances here).</summary>
        public static event Action FrameTick { add => Engine.s_frameTick += value; remove => Engine.s_frameTick -= value; }

        // ---- input ----
        public static bool MouseHeld { get; set; }
        public static Vector3 MousePosition { get; set; }
        /// <summary>Input.GetKeyDown(k) is true during the next frame only.</summary>
        public static void PressKey(KeyCode k) => Input.s_pendingKeys.Add(k);

        /// <summary>Changes Screen.width/height (screen-size watchers notice on their next check).</summary>
        public static void SetScreenSize(int width, int height) { Screen.s_width = width; Screen.s_height = height; }

        /// <summary>The app loses (false) or regains (true) focus: OnApplicationFocus/OnApplicationPause to every behaviour.</summary>
        public static void SetFocus(bool focused)
        {
            if (focused)
            {
                Engine.Broadcast(m => m.OnApplicationPause, false);
                Engine.Broadcast(m => m.OnApplicationFocus, true);
            }
            else
            {
                Engine.Broadcast(m => m.OnApplicationFocus, false);
                Engine.Broadcast(m => m.OnApplicationPause, true);
            }
        }

        // ---- objects ----
        /// <summary>The first live object with that name, active or not.</summary>
        public static GameObject Find(string name) => Engine.LiveObjects().FirstOrDefault(go => go.name == name);

        static bool s_shutDown;
        /// <summary>The host is ending: OnApplicationQuit to every behaviour, pending destroys done, PlayerPrefs saved.</summary>
        public static void Shutdown()
        {
            if (s_shutDown) return;
            s_shutDown = true;
            Engine.Broadcast(m => m.OnApplicationQuit, null, true);
            PlayerPrefs.Save();
        }

        /// <summary>Runs an action at the start of the next frame (used by the Android activity's callbacks).</summary>
        internal static void NextFrame(Action a) => Engine.s_nextFrame.Add(a);

        static string FindAssets()
        {
            for (var dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
                if (Directory.Exists(Path.Combine(dir.FullName, "Assets", "Resources"))) return Path.Combine(dir.FullName, "Assets");
            return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
        }
    }
}
