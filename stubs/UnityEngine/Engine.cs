// Stand-in for Unity's engine services: Time, Input/KeyCode, Application/RuntimePlatform, Debug, Screen, SystemInfo, Handheld, UnityException and the SceneManagement namespace.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityStandIn;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    public static class Time
    {
        static float scale = 1f;

        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; internal set; }

        public static float timeScale
        {
            get => scale;
            set => scale = Math.Max(0f, value);
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Home = 278,
        Menu = 319,
        Mouse0 = 323,
        Mouse1 = 324
    }

    // Keys are pressed by the host (Host.PressKey) for one frame.
    public static class Input
    {
        internal static readonly System.Collections.Generic.HashSet<KeyCode> pending = new System.Collections.Generic.HashSet<KeyCode>();
        internal static readonly System.Collections.Generic.HashSet<KeyCode> down = new System.Collections.Generic.HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>
        /// GetKey is true only in the frame the key was pressed, exactly as GetKeyDown is; Unity's
        /// GetKey stays true for every frame the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) => down.Contains(key);

        // Frame start: the keys the host pressed are down this frame.
        internal static void BeginFrame()
        {
            down.UnionWith(pending);
            pending.Clear();
        }

        // Frame end: they are released.
        internal static void EndFrame()
        {
            down.Clear();
        }

        internal static void Clear()
        {
            pending.Clear();
            down.Clear();
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public static class Application
    {
        public static RuntimePlatform platform => Host.Platform;

        public static string version => Host.Version;

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(Host.PersistentDataPath);
                return Host.PersistentDataPath;
            }
        }

        // Asks the host to stop; OnApplicationQuit reaches every active behaviour (once).
        public static void Quit()
        {
            if (Host.QuitRequested) return;
            Host.QuitRequested = true;
            Lifecycle.BroadcastToActive("OnApplicationQuit", null, false);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Host.WriteLog(Text(message));

        public static void Log(object message, Object context) => Log(message);

        /// <summary>
        /// The level is shown only as a text prefix on the same log stream; Unity keeps the message
        /// text unchanged and marks the level separately.
        /// </summary>
        public static void LogWarning(object message) => Host.WriteLog("Warning: " + Text(message));

        public static void LogWarning(object message, Object context) => LogWarning(message);

        public static void LogError(object message) => Host.WriteLog("Error: " + Text(message));

        public static void LogError(object message, Object context) => LogError(message);

        public static void LogException(Exception exception) =>
            Host.WriteLog("Error: " + exception.GetType().FullName + ": " + exception.Message + "\n" + exception.StackTrace);

        static string Text(object message) => message == null ? "Null" : message.ToString();
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 unless internal code sets them; Unity reports the actual screen
        /// size.
        /// </summary>
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
        public static int sleepTimeout { get; set; } = -2;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "StandIn Device";

        public static string deviceName => "standin";

        // Stable for this machine.
        public static string deviceUniqueIdentifier =>
            Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes("standin:" + Environment.MachineName))).ToLowerInvariant();
    }

    public static class Handheld
    {
        /// <summary>
        /// This only writes a log line; Unity makes the device vibrate on supported handhelds.
        /// </summary>
        public static void Vibrate() => Debug.Log("[Handheld] Vibrate");
    }
}

// The game names this namespace in usings only.
namespace UnityEngine.SceneManagement
{
    internal static class NamespaceMarker
    {
    }
}
