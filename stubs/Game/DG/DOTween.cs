// Replacement for DOTween's DOTween class: DOTween.To and the list of running tweens, advanced once a frame by a runner object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static TweenRunner runner;

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Add(new ValueTweener<float>(getter, setter, endValue, duration, Lerp.OfFloat), null);
        }

        public static Tweener To(Func<Vector2> getter, Action<Vector2> setter, Vector2 endValue, float duration)
        {
            return Add(new ValueTweener<Vector2>(getter, setter, endValue, duration, Lerp.OfVector2), null);
        }

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new ValueTweener<Vector3>(getter, setter, endValue, duration, Lerp.OfVector3), null);
        }

        public static Tweener To(Func<Color> getter, Action<Color> setter, Color endValue, float duration)
        {
            return Add(new ValueTweener<Color>(getter, setter, endValue, duration, Lerp.OfColor), null);
        }

        // A tween with a target is dropped once that object is destroyed.
        internal static Tweener Add(Tweener tween, UnityEngine.Object target)
        {
            if (runner == null)
            {
                GameObject holder = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(holder);
                runner = holder.AddComponent<TweenRunner>();
            }
            tween.target = target;
            tween.hasTarget = target != null;
            tweens.Add(tween);
            return tween;
        }

        internal static void Step(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.killed)
                {
                    continue;
                }
                try
                {
                    tween.Update(tween.independentUpdate ? unscaledDeltaTime : deltaTime);
                }
                catch (Exception e)
                {
                    // As a tween engine's safe mode does: the failing tween stops, the others go on.
                    tween.killed = true;
                    Debug.LogWarning("DOTween: tween stopped by an error: " + e);
                }
            }
            tweens.RemoveAll(tween => tween.killed);
        }

        internal static int Restart(UnityEngine.Object target)
        {
            int count = 0;
            foreach (Tween tween in tweens)
            {
                if (!tween.killed && ReferenceEquals(tween.target, target))
                {
                    tween.Restart();
                    count++;
                }
            }
            return count;
        }

        internal static void Clear()
        {
            tweens.Clear();
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        private void Update()
        {
            // Every tween advances here in Update; DOTween itself can also run tweens in
            // LateUpdate, in FixedUpdate or by manual update.
            DOTween.Step(Time.deltaTime, Time.unscaledDeltaTime);
        }

        private void OnDestroy()
        {
            DOTween.Clear();
        }
    }

    internal static class Lerp
    {
        internal static float OfFloat(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Vector2 OfVector2(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(OfFloat(a.x, b.x, t), OfFloat(a.y, b.y, t));
        }

        internal static Vector3 OfVector3(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(OfFloat(a.x, b.x, t), OfFloat(a.y, b.y, t), OfFloat(a.z, b.z, t));
        }

        internal static Color OfColor(Color a, Color b, float t)
        {
            return new Color(OfFloat(a.r, b.r, t), OfFloat(a.g, b.g, t), OfFloat(a.b, b.b, t), OfFloat(a.a, b.a, t));
        }
    }
}
