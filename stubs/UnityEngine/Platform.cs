// Stand-in for Unity's Application, Screen, SystemInfo and Input with their enums (engine not available here).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum SystemLanguage { English = 10, Korean = 23 }
    public enum DeviceType { Handheld, Desktop }
    public enum KeyCode { Escape = 27 }
    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Application
    {
        // persistentDataPath: TD_PERSISTENT_PATH if set (read on each access), else _persistentDataPath
        // (tests may set it), else "persistent" beside the build.
        internal static string _persistentDataPath;
        internal static bool _quitRequested;
        internal static readonly List<string> _openedUrls = new List<string>();

        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("TD_PERSISTENT_PATH");
                if (string.IsNullOrEmpty(p)) p = _persistentDataPath ?? Path.Combine(AppContext.BaseDirectory, "persistent");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static RuntimePlatform platform { get; internal set; } = OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Nothing is opened here; the URL is only logged and kept in _openedUrls.
        /// </summary>
        public static void OpenURL(string url) { _openedUrls.Add(url); Debug.Log("OpenURL: " + url); }
        public static void Quit() { _quitRequested = true; Debug.Log("Application.Quit"); }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static float dpi { get; } = 96f;
        public static int sleepTimeout { get; set; }
        /// <summary>
        /// Only width is stored, at once; height and fullscreen are ignored here, while Unity
        /// applies the whole resolution once the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; }
    }

    public static class SystemInfo
    {
        public static DeviceType deviceType { get; } = DeviceType.Desktop;
        public static string deviceUniqueIdentifier { get; } = "standin-device-0001";
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool GetKey(KeyCode key) { return _held.Contains(key); }
    }
}
