// Stand-in for Unity's Component, Behaviour and MonoBehaviour, and the messages (Awake, Start, Update, ...) called on them by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_EnableCalled;
        internal int m_Messages = -1;

        public GameObject gameObject => m_GameObject;

        public Transform transform => m_GameObject?.transform;

        public override string name
        {
            get => m_GameObject is null ? base.name : m_GameObject.name;
            set
            {
                if (m_GameObject is null) base.name = value;
                else m_GameObject.name = value;
            }
        }

        public string tag
        {
            get => m_GameObject?.tag;
            set => m_GameObject.tag = value;
        }

        public bool CompareTag(string tag) => !(m_GameObject is null) && m_GameObject.CompareTag(tag);

        public T GetComponent<T>() => m_GameObject is null ? default : m_GameObject.GetComponent<T>();

        public Component GetComponent(Type type) => m_GameObject?.GetComponent(type);

        public T[] GetComponents<T>() => m_GameObject is null ? new T[0] : m_GameObject.GetComponents<T>();

        public T GetComponentInChildren<T>() => m_GameObject is null ? default : m_GameObject.GetComponentInChildren<T>();

        public T GetComponentInChildren<T>(bool includeInactive) =>
            m_GameObject is null ? default : m_GameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>() => m_GameObject is null ? new T[0] : m_GameObject.GetComponentsInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            m_GameObject is null ? new T[0] : m_GameObject.GetComponentsInChildren<T>(includeInactive);

        public void SendMessage(string methodName) => m_GameObject?.SendMessage(methodName);

        public void SendMessage(string methodName, object value) => m_GameObject?.SendMessage(methodName, value);

        public void SendMessage(string methodName, object value, SendMessageOptions options) => m_GameObject?.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (!m_Awoken || m_GameObject is null || !m_GameObject.activeInHierarchy) return;
                if (value) Lifecycle.Enable(this);
                else Lifecycle.Disable(this);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && !(m_GameObject is null) && m_GameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Scheduler.Start(this, routine, null);

        // Starts the IEnumerator method of that name (public or private).
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Lifecycle.FindMethod(GetType(), methodName, value != null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return Scheduler.Start(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine) => Scheduler.Stop(this, c => c == routine);

        public void StopCoroutine(IEnumerator routine) => Scheduler.Stop(this, c => c.m_Root == routine);

        public void StopCoroutine(string methodName) => Scheduler.Stop(this, c => c.m_MethodName == methodName);

        public void StopAllCoroutines() => Scheduler.Stop(this, c => true);

        // Scaled time, like Unity: a timeScale of 0 holds them.
        public void Invoke(string methodName, float time) => Scheduler.AddInvoke(this, methodName, time, -1f);

        /// <summary>
        /// A rate at or below 0.00001 is raised to 0.00001 here and the timer still repeats, while
        /// Unity throws a UnityException for any such rate other than zero.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Scheduler.AddInvoke(this, methodName, time, Math.Max(repeatRate, 0.00001f));

        public void CancelInvoke() => Scheduler.CancelInvoke(this, null);

        public void CancelInvoke(string methodName) => Scheduler.CancelInvoke(this, methodName);

        public bool IsInvoking() => Scheduler.IsInvoking(this, null);

        public bool IsInvoking(string methodName) => Scheduler.IsInvoking(this, methodName);
    }

    // The scene's objects and the messages Unity calls by name (found by reflection, the most derived declaration wins).
    static class Lifecycle
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        internal static IEnumerable<GameObject> Roots()
        {
            foreach (GameObject go in Objects.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent is null) yield return go;
        }

        internal static void AddToScene(GameObject go)
        {
            go.m_InScene = true;
            Objects.Add(go);
            foreach (Transform child in go.transform.m_Children) AddToScene(child.gameObject);
        }

        internal static void MakeAsset(GameObject go)
        {
            go.m_IsAsset = true;
            go.m_InScene = false;
            Objects.Remove(go);
            foreach (Transform child in go.transform.m_Children) MakeAsset(child.gameObject);
        }

        // A method named `name` taking no parameter or (withArg) one; private too; searched from the most derived class.
        internal static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name, withArg), out MethodInfo found)) return found;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        int n = m.GetParameters().Length;
                        if (n == 0 || (withArg && n == 1))
                        {
                            found = m;
                            break;
                        }
                    }
                    if (found != null) break;
                }
                methods[(type, name, withArg)] = found;
                return found;
            }
        }

        // Calls a message if the component has it; an exception is logged (like Unity) and does not stop the caller.
        internal static object Call(Component c, string name, object arg = null, bool withArg = false)
        {
            MethodInfo m = FindMethod(c.GetType(), name, withArg);
            if (m == null) return null;
            return Invoke(c, m, arg);
        }

        static object Invoke(Component c, MethodInfo m, object arg)
        {
            try
            {
                object[] args = null;
                if (m.GetParameters().Length == 1)
                {
                    Type p = m.GetParameters()[0].ParameterType;
                    args = new[] { arg ?? (p.IsValueType ? Activator.CreateInstance(p) : null) };
                }
                return m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static bool SendTo(Component c, string name, object arg)
        {
            MethodInfo m = FindMethod(c.GetType(), name, true);
            if (m == null) return false;
            Invoke(c, m, arg);
            return true;
        }

        static bool IsEnabled(Component c) => !(c is Behaviour b) || b.m_Enabled;

        internal static bool Live(Component c) =>
            !c.m_Destroyed && !(c.m_GameObject is null) && c.m_GameObject.m_InScene && c.m_Awoken && IsEnabled(c) && c.m_GameObject.activeInHierarchy;

        internal static void Awaken(Component c)
        {
            if (c.m_Awoken) return;
            c.m_Awoken = true;
            Call(c, "Awake");
            if (!c.m_Destroyed && IsEnabled(c) && c.m_GameObject.activeInHierarchy) Enable(c);
        }

        internal static void Enable(Component c)
        {
            if (c.m_EnableCalled) return;
            c.m_EnableCalled = true;
            Call(c, "OnEnable");
        }

        internal static void Disable(Component c)
        {
            if (!c.m_EnableCalled) return;
            c.m_EnableCalled = false;
            Call(c, "OnDisable");
        }

        static readonly string[] loopMessages = { "Start", "FixedUpdate", "Update", "LateUpdate" };
        static readonly Dictionary<Type, int> masks = new Dictionary<Type, int>();

        // Which of the frame-loop messages the component's class has (one bit each, as in loopMessages).
        static int Messages(Component c)
        {
            if (c.m_Messages >= 0) return c.m_Messages;
            Type type = c.GetType();
            if (!masks.TryGetValue(type, out int mask))
            {
                mask = 0;
                if (!(c is Transform))
                    for (int i = 0; i < loopMessages.Length; i++)
                        if (FindMethod(type, loopMessages[i], false) != null) mask |= 1 << i;
                masks[type] = mask;
            }
            return c.m_Messages = mask;
        }

        // Components whose class has a frame-loop message, in the order they were added.
        internal static readonly List<Component> Loopers = new List<Component>();

        internal static void Attached(Component c)
        {
            if (Messages(c) != 0) Loopers.Add(c);
        }

        // Start once, before the first Update, for every component that is awake, enabled and active.
        internal static void RunStarts()
        {
            Loopers.RemoveAll(c => c.m_Destroyed);
            for (int pass = 0; pass < 10; pass++)
            {
                List<Component> due = Loopers.FindAll(c => !c.m_Started && Live(c));
                if (due.Count == 0) return;
                foreach (Component c in due)
                {
                    if (c.m_Started || !Live(c)) continue;
                    c.m_Started = true;
                    if ((Messages(c) & 1) != 0 && Call(c, "Start") is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
                }
            }
        }

        internal static void Broadcast(string message)
        {
            int bit = 1 << Array.IndexOf(loopMessages, message);
            foreach (Component c in Loopers.FindAll(c => (Messages(c) & bit) != 0))
                if (c.m_Started && Live(c)) Call(c, message);
        }

        internal static void BroadcastToActive(string message, object arg, bool withArg)
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToArray())
                    if (c is MonoBehaviour && !c.m_Destroyed) Call(c, message, arg, withArg);
            }
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.m_Components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed) yield return c;
            }
        }

        static void Collect(GameObject go, List<GameObject> nodes)
        {
            nodes.Add(go);
            foreach (Transform child in go.transform.m_Children) Collect(child.gameObject, nodes);
        }

        // Runs `change` (SetActive, a new parent) and then the Awake/OnEnable/OnDisable it causes in the subtree.
        internal static void ChangeActivity(GameObject root, Action change)
        {
            var nodes = new List<GameObject>();
            Collect(root, nodes);
            var before = new bool[nodes.Count];
            for (int i = 0; i < nodes.Count; i++) before[i] = nodes[i].activeInHierarchy;
            change();
            for (int i = 0; i < nodes.Count; i++)
            {
                GameObject go = nodes[i];
                if (go.m_Destroyed || !go.m_InScene) continue;
                bool after = go.activeInHierarchy;
                if (after && !before[i]) Activated(go);
                else if (!after && before[i]) Deactivated(go);
            }
        }

        // A new tree in the scene (Instantiate): Awake/OnEnable on each active node.
        internal static void ActivateTree(GameObject root)
        {
            var nodes = new List<GameObject>();
            Collect(root, nodes);
            foreach (GameObject go in nodes)
                if (!go.m_Destroyed && go.m_InScene && go.activeInHierarchy) Activated(go);
        }

        static void Activated(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is Transform || c.m_Destroyed || !go.activeInHierarchy) continue;
                if (!c.m_Awoken) Awaken(c);
                else if (IsEnabled(c)) Enable(c);
            }
        }

        static void Deactivated(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is Transform || c.m_Destroyed) continue;
                Disable(c);
                if (c is MonoBehaviour mb) Scheduler.Stop(mb, co => true);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                var nodes = new List<GameObject>();
                Collect(go, nodes);
                foreach (GameObject n in nodes)
                    foreach (Component c in n.m_Components.ToArray())
                        if (!(c is Transform)) Disable(c);
                foreach (GameObject n in nodes)
                    foreach (Component c in n.m_Components.ToArray())
                        if (!(c is Transform)) Ending(c);
                Transform t = go.transform;
                t.m_Parent?.m_Children.Remove(t);
                t.m_Parent = null;
                foreach (GameObject n in nodes)
                {
                    foreach (Component c in n.m_Components) c.m_Destroyed = true;
                    n.m_Destroyed = true;
                    n.m_InScene = false;
                    Objects.Remove(n);
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                Disable(c);
                Ending(c);
                c.m_GameObject?.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void Ending(Component c)
        {
            if (c.m_Destroyed) return;
            if (c.m_Awoken) Call(c, "OnDestroy");
            if (c is MonoBehaviour mb)
            {
                Scheduler.Stop(mb, co => true);
                Scheduler.CancelInvoke(mb, null);
            }
        }
    }
}
