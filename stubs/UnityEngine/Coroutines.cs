// Stand-in for Unity's coroutines (YieldInstruction, WaitForSeconds, WaitForEndOfFrame, Coroutine, CustomYieldInstruction), Invoke timers and deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // A yield that waits while keepWaiting is true (checked once a frame).
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;

        public WaitForSecondsRealtime(float time)
        {
            // The end time is fixed when the object is made and is never reset, so yielding the
            // same instance again after it has finished does not wait. Unity instead starts the
            // count at the first keepWaiting check and resets it when the wait ends.
            until = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal readonly string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
        internal bool m_Done;
        internal Wait m_Wait;
        internal int m_ReadyFrame;
        internal float m_Until;
        internal CustomYieldInstruction m_Custom;

        internal enum Wait { NextFrame, Seconds, EndOfFrame, Routine, Custom }

        internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
        {
            m_Owner = owner;
            m_Root = root;
            m_MethodName = methodName;
            m_Stack.Push(root);
        }
    }

    // Coroutines, Invoke timers and deferred destroys, advanced by the host's frame loop.
    static class Scheduler
    {
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();

        sealed class Timer
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float due;
            internal float rate;
        }

        internal static void Clear()
        {
            foreach (Coroutine c in routines) c.m_Done = true;
            routines.Clear();
            timers.Clear();
            destroys.Clear();
        }

        // A behaviour made with `new` (no GameObject) runs its coroutines as if on a hidden, always active object.
        static bool OwnerActive(MonoBehaviour mb) =>
            !mb.m_Destroyed && (mb.m_GameObject is null || (!mb.m_GameObject.m_Destroyed && mb.m_GameObject.activeInHierarchy));

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine couldn't be started: the routine is null.");
                return null;
            }
            if (!OwnerActive(owner))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine, methodName);
            routines.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in routines.ToArray())
            {
                if (!co.m_Done && ReferenceEquals(co.m_Owner, owner) && which(co))
                {
                    co.m_Done = true;
                    routines.Remove(co);
                }
            }
        }

        // Runs the routine until its next yield; a yielded IEnumerator runs inside it at once.
        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0)
                {
                    Finish(co);
                    return;
                }
                IEnumerator e = co.m_Stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    co.m_Done = true;
                    routines.Remove(co);
                    return;
                }
                if (co.m_Done) return;
                if (!more)
                {
                    co.m_Stack.Pop();
                    continue;
                }
                object y = e.Current;
                switch (y)
                {
                    case WaitForSeconds w:
                        co.m_Wait = Coroutine.Wait.Seconds;
                        co.m_Until = Time.time + w.m_Seconds;
                        return;
                    case WaitForEndOfFrame _:
                        co.m_Wait = Coroutine.Wait.EndOfFrame;
                        co.m_ReadyFrame = Time.frameCount;
                        return;
                    case Coroutine child:
                        if (child.m_Done) continue;
                        co.m_Wait = Coroutine.Wait.Routine;
                        child.m_Waiters.Add(co);
                        return;
                    case CustomYieldInstruction custom:
                        if (!custom.keepWaiting) continue;
                        co.m_Wait = Coroutine.Wait.Custom;
                        co.m_Custom = custom;
                        return;
                    case IEnumerator sub:
                        co.m_Stack.Push(sub);
                        continue;
                    default:
                        co.m_Wait = Coroutine.Wait.NextFrame;
                        co.m_ReadyFrame = Time.frameCount + 1;
                        return;
                }
            }
        }

        // A finished routine resumes the routines waiting on it at once.
        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            routines.Remove(co);
            foreach (Coroutine waiter in co.m_Waiters.ToArray())
                if (!waiter.m_Done && OwnerActive(waiter.m_Owner)) Advance(waiter);
            co.m_Waiters.Clear();
        }

        internal static void RunCoroutines()
        {
            foreach (Coroutine co in routines.ToArray())
            {
                if (co.m_Done) continue;
                if (!OwnerActive(co.m_Owner))
                {
                    co.m_Done = true;
                    routines.Remove(co);
                    continue;
                }
                bool ready = co.m_Wait switch
                {
                    Coroutine.Wait.NextFrame => Time.frameCount >= co.m_ReadyFrame,
                    Coroutine.Wait.Seconds => Time.time >= co.m_Until,
                    Coroutine.Wait.Custom => !co.m_Custom.keepWaiting,
                    _ => false
                };
                if (ready) Advance(co);
            }
        }

        internal static void RunEndOfFrame()
        {
            foreach (Coroutine co in routines.ToArray())
            {
                if (co.m_Done || co.m_Wait != Coroutine.Wait.EndOfFrame || co.m_ReadyFrame > Time.frameCount) continue;
                if (OwnerActive(co.m_Owner)) Advance(co);
                else
                {
                    co.m_Done = true;
                    routines.Remove(co);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            timers.Add(new Timer { owner = owner, method = method, due = Time.time + Math.Max(0f, delay), rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            timers.RemoveAll(t => ReferenceEquals(t.owner, owner) && (method == null || t.method == method));

        internal static bool IsInvoking(MonoBehaviour owner, string method) =>
            timers.Exists(t => ReferenceEquals(t.owner, owner) && (method == null || t.method == method));

        internal static void RunInvokes()
        {
            foreach (Timer t in timers.ToArray())
            {
                if (!timers.Contains(t) || t.due > Time.time) continue;
                if (t.owner.m_Destroyed)
                {
                    timers.Remove(t);
                    continue;
                }
                if (t.rate < 0f) timers.Remove(t);
                else t.due += t.rate;
                if (Lifecycle.FindMethod(t.owner.GetType(), t.method, false) == null)
                {
                    Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
                    timers.Remove(t);
                    continue;
                }
                Lifecycle.Call(t.owner, t.method);
            }
        }

        internal static void DestroyLater(Object obj, float due) => destroys.Add((obj, due));

        internal static void RunDestroys()
        {
            List<(Object obj, float due)> now = destroys.FindAll(d => d.due <= Time.time);
            destroys.RemoveAll(d => d.due <= Time.time);
            foreach ((Object obj, float due) d in now) Lifecycle.DestroyNow(d.obj);
        }
    }
}
