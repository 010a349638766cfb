/*
 * Base of every scene test: a fresh engine, its own PlayerPrefs file, the game's plain statics back
 * at their start values, the log captured, and the scene built by the launcher's own scene code.
 * Tests drive it as typed commands would (Launcher.Execute) and run frames through the host API.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest : IDisposable
{
    protected readonly List<string> log = new List<string>();
    readonly Action<string> onLog;

    protected SceneTest()
    {
        Host.Reset();
        Time.timeScale = 1f;
        Host.Platform = RuntimePlatform.Android;
        Host.Version = "1.0";
        Host.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Host.PersistentDataPath);
        Host.PlayerPrefsFile = Path.Combine(Host.PersistentDataPath, "prefs.json");
        SC_EVTB_Global.enemyState = SC_EVTB_Global.ENEMYSTATE.Random;
        SC_EVTB_Global.buyState = SC_EVTB_Global.BUYSTATE.Money;
        SC_EVTB_Global.isTutorial = false;
        SC_EVTB_Global.FortBuyNumbers = 0;
        SC_EVTB_Global.isAds = false;
        SC_EVTB_Global.AdsNumbers = 0;
        SC_EVTB_Global.enemies.Clear();
        SC_Global.players.Clear();
        SC_Global.users.Clear();
        SC_Global.speedtext = 10;
        SC_Global.oiltext = 8;
        SC_Global.braketext = 7;
        SC_Global.isBlueToothConnect = false;
        onLog = line => { lock (log) log.Add(line); };
        Host.Log += onLog;
    }

    public void Dispose()
    {
        Host.Log -= onLog;
        Host.Reset();
    }

    // Builds a scene as `dotnet run --project launcher -- <name>` does.
    protected void Open(string scene) => Launcher.Open(scene);

    // A typed command line; returns what it printed.
    protected string Do(string line) => Launcher.Execute(line);

    protected static void Run(float seconds) => Host.Run(seconds);

    // Runs frames until the condition holds (at most `seconds` of game time, slept in small steps so
    // network answers can arrive); false when it never held.
    protected static bool RunUntil(Func<bool> condition, float seconds = 10f)
    {
        for (float t = 0; t < seconds; t += 1f / 60f)
        {
            if (condition()) return true;
            Host.Step(1f / 60f);
            System.Threading.Thread.Sleep(2);
        }
        return condition();
    }

    protected static GameObject Obj(string path) => Launcher.Resolve(path);

    protected static string TextOf(string path) => Obj(path).GetComponent<Text>().text;

    protected bool Logged(string part)
    {
        lock (log) return log.Any(l => l.Contains(part));
    }

    protected int CountLogged(string part)
    {
        lock (log) return log.Count(l => l.Contains(part));
    }
}
