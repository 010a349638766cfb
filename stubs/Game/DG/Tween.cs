// Replacement for DOTween's Tween/Tweener: a value moved from its start (read on the first frame) to an end over a duration.
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal bool hasTarget;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal bool independentUpdate;
        internal bool playing = true;
        internal bool killed;
        internal Action onComplete;
        private float elapsed;
        private int completedLoops;
        private bool started;

        internal abstract void Capture();
        internal abstract void Apply(float easedProgress);
        internal abstract void Increment();
        internal abstract void Rewind();

        internal void Update(float deltaTime)
        {
            if (hasTarget && target == null)
            {
                killed = true;
                return;
            }
            if (!playing)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Capture();
            }
            elapsed += deltaTime;
            while (elapsed >= duration)
            {
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops)
                {
                    // A yoyo with an even number of loops ends where it started.
                    Apply(loopType == LoopType.Yoyo && completedLoops % 2 == 0 ? 0f : 1f);
                    // A finished tween is always killed here, so DORestart cannot replay it;
                    // DOTween does the same by default but can keep a finished tween with
                    // SetAutoKill(false).
                    killed = true;
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                    return;
                }
                elapsed -= duration;
                if (loopType == LoopType.Incremental)
                {
                    Increment();
                }
            }
            float progress = elapsed / duration;
            bool backward = loopType == LoopType.Yoyo && completedLoops % 2 == 1;
            Apply(Easing.Evaluate(ease, backward ? 1f - progress : progress));
        }

        internal void Restart()
        {
            if (killed)
            {
                return;
            }
            if (started)
            {
                Rewind();
                Apply(0f);
            }
            elapsed = 0f;
            completedLoops = 0;
            playing = true;
        }
    }

    public abstract class Tweener : Tween
    {
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly T endValue;
        // Rotations adjust the end to the start they read (shortest way round).
        internal Func<T, T, T> fixEnd;
        private T start, end, firstStart, firstEnd;

        internal ValueTweener(Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = Math.Max(duration, 0.0001f);
            this.lerp = lerp;
        }

        internal override void Capture()
        {
            start = getter();
            end = fixEnd != null ? fixEnd(start, endValue) : endValue;
            firstStart = start;
            firstEnd = end;
        }

        internal override void Apply(float easedProgress)
        {
            setter(lerp(start, end, easedProgress));
        }

        internal override void Increment()
        {
            T previous = start;
            start = end;
            end = lerp(previous, end, 2f);
        }

        internal override void Rewind()
        {
            start = firstStart;
            end = firstEnd;
        }
    }
}
