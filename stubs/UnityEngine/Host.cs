// Host-side API of the Unity engine stand-in (not a Unity API): runs frames, presses keys, registers resources, holds the settings and the log.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    public static class Host
    {
        static readonly object logLock = new object();
        static string prefsFile;

        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.Android;

        public static string Version { get; set; } = "1.0";

        public static string PersistentDataPath { get; set; } = Path.Combine(
            string.IsNullOrEmpty(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData))
                ? Path.GetTempPath()
                : Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "UnityStandIn");

        // Setting it makes PlayerPrefs load that file on the next read.
        public static string PlayerPrefsFile
        {
            get => prefsFile ?? Path.Combine(PersistentDataPath, "playerprefs.json");
            set
            {
                prefsFile = value;
                PlayerPrefs.Reload();
            }
        }

        public static bool QuitRequested { get; internal set; }

        // Every Debug.Log/LogWarning/LogError line (also written to stdout).
        public static event Action<string> Log;

        internal static void WriteLog(string line)
        {
            lock (logLock)
            {
                Console.WriteLine(line);
                Log?.Invoke(line);
            }
        }

        public static IEnumerable<GameObject> Roots => Lifecycle.Roots();

        public static GameObject Find(string path) => GameObject.Find(path);

        public static void PressKey(KeyCode k) => Input.pending.Add(k);

        // What Resources.Load(path) returns. A GameObject becomes a prefab: out of the scene, no messages, not found by Find.
        // (Build it inactive if its Awake must not run while building; SetActive(true) on a prefab sends nothing.)
        public static void RegisterResource(string path, Object obj)
        {
            if (obj is GameObject go) Lifecycle.MakeAsset(go);
            Resources.Register(path, obj);
        }

        // Sends OnApplicationPause(paused) to every active behaviour, as the app going to background/foreground would.
        public static void ApplicationPause(bool paused) => Lifecycle.BroadcastToActive("OnApplicationPause", paused, true);

        // One frame: Start, FixedUpdate, Update, Invoke timers, coroutines, LateUpdate, end of frame.
        public static void Step(float dt = 1f / 60f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.unscaledTime += dt;
            Time.time += Time.deltaTime;
            Input.BeginFrame();
            Lifecycle.RunStarts();
            if (Time.deltaTime > 0f) Lifecycle.Broadcast("FixedUpdate");
            Lifecycle.Broadcast("Update");
            Scheduler.RunInvokes();
            Scheduler.RunCoroutines();
            Lifecycle.Broadcast("LateUpdate");
            Scheduler.RunEndOfFrame();
            Scheduler.RunDestroys();
            Input.EndFrame();
        }

        // 1/60 s frames until that much unscaled time has passed (no sleeping).
        public static void Run(float seconds)
        {
            const float dt = 1f / 60f;
            for (double elapsed = 0; elapsed + 1e-6 < seconds; elapsed += dt) Step(dt);
        }

        // Destroys every object (OnDestroy called) and clears time, keys, resources, the quit flag and the PlayerPrefs cache.
        public static void Reset()
        {
            foreach (GameObject root in new List<GameObject>(Lifecycle.Roots())) Object.DestroyImmediate(root);
            Lifecycle.Objects.Clear();
            Lifecycle.Loopers.Clear();
            Scheduler.Clear();
            Time.frameCount = 0;
            Time.deltaTime = Time.unscaledDeltaTime = Time.time = Time.unscaledTime = 0f;
            Time.timeScale = 1f;
            Input.Clear();
            Resources.Clear();
            QuitRequested = false;
            PlayerPrefs.Reload();
        }
    }
}
