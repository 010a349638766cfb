/*
 * The host's part of a run: opens a scene and turns command lines into what Unity's input, buttons
 * and event triggers would do (README.md, "Commands"). Tests drive scenes the
 * same way:
 *   Launcher.Open(scene)        starts the server stand-in for race/shop, then builds the scene
 *   Launcher.Execute(line)      runs one command line; returns what it printed (also on stdout)
 *   Launcher.Resolve(path)      the GameObject a path names ("a/b" from any object named a; inactive too)
 *   Launcher.Show(path)         the subtree as `show` prints it
 *   Launcher.Server             the in-process server stand-in (race/shop), or null
 * Commands: `<path> <method> [arg]`, `key <KeyCode>`, `wait <seconds>`, `server <json>`,
 * `show <path>`, `dispatch <IocMediator_Event> [data]`, `rule <id>,<name>,<type>,<unit>,<mode>`, `quit`. A path may hold spaces ("HomeView/MiddleUI/BottomFort (0)").
 * `<path> onClick` taps a Button (invokes that UnityEvent field). Tests call Host.Reset and set
 * Host.PlayerPrefsFile themselves before Open.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using GameServerStandIn;
using strange.extensions.context.impl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandIn;

public static class Launcher
{
    public static GameServer Server { get; private set; }

    public static void Open(string scene)
    {
        if (scene == "race" || scene == "shop")
        {
            try
            {
                StartServer();
            }
            catch (Exception e)
            {
                Console.WriteLine("server stand-in not started: " + e.Message);
            }
        }
        Scenes.Build(scene);
    }

    public static void StartServer()
    {
        if (Server != null) return;
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_IP")))
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_IP", "127.0.0.1");
        }
        var server = new GameServer();
        server.Log += Console.WriteLine;
        server.Start("127.0.0.1");
        Server = server;
    }

    public static void StopServer()
    {
        Server?.Stop();
        Server = null;
    }

    public static string Execute(string commandLine)
    {
        string line = (commandLine ?? "").Trim();
        if (line.Length == 0) return "";
        string output = Run(line);
        if (output.Length > 0) Console.WriteLine(output);
        return output;
    }

    static string Run(string line)
    {
        int space = line.IndexOf(' ');
        string word = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (word)
        {
            case "quit":
                Application.Quit();
                return "";
            case "key":
                if (!Enum.TryParse(rest, true, out KeyCode key)) return "no key " + rest;
                Host.PressKey(key);
                return "";
            case "wait":
                if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) return "wait needs seconds";
                Host.Run(seconds);
                return "";
            case "server":
                if (Server == null) return "no server stand-in in this run";
                return "server: sent to " + Server.Broadcast(rest) + " client(s)";
            case "show":
                return Show(rest);
            case "dispatch":
                return Dispatch(rest);
            case "rule":
                return Rule(rest);
        }
        return Send(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
    }

    // What the absent create-game screen and the waiting room's drag and delete controls dispatch:
    // that event on the context's dispatcher, with the rest of the line as its string data.
    static string Dispatch(string rest)
    {
        string[] words = rest.Split(' ', 2);
        if (MVCSContext.firstContext == null) return "no context in this scene";
        if (!Enum.TryParse(words[0], out IocMediator_Event e)) return "no event " + words[0];
        try
        {
            MVCSContext.firstContext.dispatcher.Dispatch(e, words.Length > 1 ? words[1].Trim() : null);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
        return "";
    }

    // The game rule as the absent create-game screen sets it in the context's GameRuleModel
    // (type 0: laps, unit the lap count; type 1: timed, unit seconds).
    static string Rule(string rest)
    {
        string[] v = rest.Split(',');
        if (v.Length != 5) return "rule needs <id>,<name>,<type>,<unit>,<mode>";
        if (MVCSContext.firstContext == null) return "no context in this scene";
        var rule = (GameRuleModel)MVCSContext.firstContext.injectionBinder.GetInstance(typeof(GameRuleModel), null);
        rule.currentGameID = v[0];
        rule.currentGameName = v[1];
        rule.currentRuleType = v[2];
        rule.currentRuleUnit = v[3];
        rule.currentRuleMode = v[4];
        return "";
    }

    // `<path> <method> [arg]`: the shortest path naming an object with that method wins. Like a
    // button's call, it reaches the first of the object's MonoBehaviours whose method takes the arg
    // (a mediator on the same object may have a method of the same name).
    static string Send(string[] words)
    {
        string found = null, missing = null;
        for (int i = 1; i < words.Length; i++)
        {
            string path = string.Join(" ", words, 0, i);
            GameObject go = Resolve(path);
            if (go == null) continue;
            string method = words[i];
            if (found == null)
            {
                found = path;
                missing = method;
            }
            string arg = i + 1 < words.Length ? string.Join(" ", words, i + 1, words.Length - i - 1) : null;
            string error = null;
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = FindMethod(mb, method);
                if (m == null) continue;
                if (!go.activeInHierarchy) return path + " is inactive: not delivered";
                ParameterInfo[] ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new object[1];
                if (ps.Length == 1 && arg != null)
                {
                    try
                    {
                        args[0] = Convert(arg, ps[0].ParameterType);
                    }
                    catch (Exception e)
                    {
                        error = error ?? "cannot read '" + arg + "' as " + ps[0].ParameterType.Name + ": " + e.Message;
                        continue;
                    }
                }
                else if (ps.Length == 1 && ps[0].ParameterType.IsValueType)
                {
                    args[0] = Activator.CreateInstance(ps[0].ParameterType);
                }
                try
                {
                    m.Invoke(mb, args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
                return "";
            }
            if (error != null) return error;
            bool active = go.activeInHierarchy;
            if (InvokeEvent(go, method)) return active ? "" : path + " is inactive: not delivered";
        }
        if (words.Length < 2) return "unknown command: " + string.Join(" ", words);
        return found == null ? "no object " + words[0] : "no method " + missing + " on " + found;
    }

    // A UnityEvent field of that name (a Button's onClick): a tap.
    static bool InvokeEvent(GameObject go, string name)
    {
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            FieldInfo f = mb.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null && f.GetValue(mb) is UnityEvent e)
            {
                if (go.activeInHierarchy) e.Invoke();
                return true;
            }
        }
        return false;
    }

    // As the engine finds a message: by name, no or one parameter, the most derived declaration.
    static MethodInfo FindMethod(MonoBehaviour mb, string name)
    {
        for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) return m;
            }
        }
        return null;
    }

    static object Convert(string arg, Type type)
    {
        if (type == typeof(string) || type == typeof(object)) return arg;
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Collision2D))
        {
            GameObject go = Resolve(arg);
            if (go == null) throw new ArgumentException("no object " + arg);
            if (type == typeof(GameObject)) return go;
            if (type == typeof(Collision2D)) return new Collision2D(go);
            Component c = go.GetComponent(type);
            if (c == null && typeof(Collider2D).IsAssignableFrom(type)) c = go.AddComponent(type == typeof(Collider2D) ? typeof(BoxCollider2D) : type);
            return c;
        }
        if (type.IsEnum) return Enum.Parse(type, arg, true);
        if (type == typeof(bool) && (arg == "0" || arg == "1")) return arg == "1";
        return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    public static GameObject Resolve(string path)
    {
        if (string.IsNullOrEmpty(path)) return null;
        GameObject go = GameObject.Find(path);
        if (go != null) return go;
        string[] parts = path.Trim('/').Split('/');
        foreach (GameObject root in Host.Roots)
        {
            go = Search(root.transform, parts);
            if (go != null) return go;
        }
        return null;
    }

    static GameObject Search(Transform t, string[] parts)
    {
        if (t.name == parts[0])
        {
            Transform hit = parts.Length == 1 ? t : t.Find(string.Join("/", parts, 1, parts.Length - 1));
            if (hit != null) return hit.gameObject;
        }
        foreach (Transform child in t)
        {
            GameObject go = Search(child, parts);
            if (go != null) return go;
        }
        return null;
    }

    public static string Show(string path)
    {
        GameObject go = Resolve(path);
        if (go == null) return "no object " + path;
        var sb = new StringBuilder();
        ShowNode(go, 0, sb);
        return sb.ToString().TrimEnd();
    }

    static void ShowNode(GameObject go, int depth, StringBuilder sb)
    {
        sb.Append(' ', depth * 2).Append(go.name).Append(go.activeSelf ? "" : " [inactive]");
        Text text = go.GetComponent<Text>();
        if (text != null) sb.Append(" text=\"").Append(text.text).Append('"');
        Image image = go.GetComponent<Image>();
        if (image != null) sb.Append(" sprite=").Append(image.sprite != null ? image.sprite.name : "none").Append(image.enabled ? "" : " (disabled)");
        Slider slider = go.GetComponent<Slider>();
        if (slider != null) sb.Append(" value=").Append(slider.value.ToString(CultureInfo.InvariantCulture));
        sb.AppendLine();
        foreach (Transform child in go.transform) ShowNode(child.gameObject, depth + 1, sb);
    }
}
