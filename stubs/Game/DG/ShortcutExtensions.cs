// Replacement for DOTween's Transform shortcuts (DOMove, DOLocalMove[X/Y], DOScale, DOLocalRotate, DORestart); the transform is the target.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// DOMove here has no snapping option; DOTween's DOMove takes a snapping flag that rounds
        /// the moved values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform transform, Vector3 endValue, float duration)
        {
            return DOTween.Add(new ValueTweener<Vector3>(() => transform.position, v => transform.position = v, endValue, duration, Lerp.OfVector3), transform);
        }

        public static Tweener DOLocalMove(this Transform transform, Vector3 endValue, float duration)
        {
            return DOTween.Add(new ValueTweener<Vector3>(() => transform.localPosition, v => transform.localPosition = v, endValue, duration, Lerp.OfVector3), transform);
        }

        public static Tweener DOLocalMoveX(this Transform transform, float endValue, float duration)
        {
            return DOTween.Add(new ValueTweener<float>(() => transform.localPosition.x, x =>
            {
                Vector3 p = transform.localPosition;
                transform.localPosition = new Vector3(x, p.y, p.z);
            }, endValue, duration, Lerp.OfFloat), transform);
        }

        public static Tweener DOLocalMoveY(this Transform transform, float endValue, float duration)
        {
            return DOTween.Add(new ValueTweener<float>(() => transform.localPosition.y, y =>
            {
                Vector3 p = transform.localPosition;
                transform.localPosition = new Vector3(p.x, y, p.z);
            }, endValue, duration, Lerp.OfFloat), transform);
        }

        public static Tweener DOScale(this Transform transform, Vector3 endValue, float duration)
        {
            return DOTween.Add(new ValueTweener<Vector3>(() => transform.localScale, v => transform.localScale = v, endValue, duration, Lerp.OfVector3), transform);
        }

        public static Tweener DOScale(this Transform transform, float endValue, float duration)
        {
            return transform.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Fast: each angle turns the shortest way (at most 180 degrees).
        public static Tweener DOLocalRotate(this Transform transform, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            ValueTweener<Vector3> tween = new ValueTweener<Vector3>(() => transform.localEulerAngles, v => transform.localEulerAngles = v, endValue, duration, Lerp.OfVector3);
            tween.fixEnd = (start, end) => new Vector3(start.x + Turn(start.x, end.x), start.y + Turn(start.y, end.y), start.z + Turn(start.z, end.z));
            return DOTween.Add(tween, transform);
        }

        // Replays from their start the running tweens that target this component.
        public static int DORestart(this Component target)
        {
            // DOTween's DORestart also takes an includeDelay flag; tweens here have no delays, so
            // there is nothing for such a flag to do.
            return DOTween.Restart(target);
        }

        private static float Turn(float from, float to)
        {
            float delta = ((to - from) % 360f + 360f) % 360f;
            return delta > 180f ? delta - 360f : delta;
        }
    }
}
