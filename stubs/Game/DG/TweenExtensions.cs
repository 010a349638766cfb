// Replacement for DOTween's chained settings and controls; each does nothing on a null tween.
using System;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            if (tween != null)
            {
                tween.ease = ease;
            }
            return tween;
        }

        // -1 loops forever.
        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            if (tween != null)
            {
                tween.loops = loops;
            }
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            if (tween != null)
            {
                tween.loops = loops;
                tween.loopType = loopType;
            }
            return tween;
        }

        // An independent tween runs on unscaled time, so it moves while Time.timeScale is 0.
        public static T SetUpdate<T>(this T tween, UpdateType updateType, bool isIndependentUpdate) where T : Tween
        {
            if (tween != null)
            {
                // The updateType argument is ignored, and only the unscaled-time flag is kept.
                // DOTween also uses updateType to pick the update loop: Normal, Late, Fixed or
                // Manual.
                tween.independentUpdate = isIndependentUpdate;
            }
            return tween;
        }

        public static T OnComplete<T>(this T tween, Action action) where T : Tween
        {
            if (tween != null)
            {
                tween.onComplete = action;
            }
            return tween;
        }

        public static T Pause<T>(this T tween) where T : Tween
        {
            if (tween != null)
            {
                tween.playing = false;
            }
            return tween;
        }

        public static void Kill(this Tween tween)
        {
            if (tween != null)
            {
                tween.killed = true;
            }
        }

        public static void Restart(this Tween tween)
        {
            if (tween != null)
            {
                tween.Restart();
            }
        }
    }
}
