// Replacement for DOTween's easing curves: progress 0..1 to eased progress (the Back curves overshoot).
using System;

namespace DG.Tweening
{
    internal static class Easing
    {
        /// <summary>
        /// The Back overshoot is fixed at 1.70158 here; DOTween takes it from each tween's
        /// overshoot setting, which defaults to the same value.
        /// </summary>
        private const double Back = 1.70158;

        internal static float Evaluate(Ease ease, float progress)
        {
            double t = progress;
            switch (ease)
            {
                case Ease.Linear:
                    return progress;
                case Ease.InOutCirc:
                    return (float)(t < 0.5
                        ? (1 - Math.Sqrt(1 - 4 * t * t)) / 2
                        : (Math.Sqrt(1 - Math.Pow(2 - 2 * t, 2)) + 1) / 2);
                case Ease.OutBack:
                    return (float)(1 + (Back + 1) * Math.Pow(t - 1, 3) + Back * Math.Pow(t - 1, 2));
                case Ease.InBack:
                    return (float)((Back + 1) * t * t * t - Back * t * t);
                case Ease.OutQuart:
                    return (float)(1 - Math.Pow(1 - t, 4));
                case Ease.InOutCubic:
                    return (float)(t < 0.5 ? 4 * t * t * t : 1 - Math.Pow(2 - 2 * t, 3) / 2);
                case Ease.InOutExpo:
                    if (t <= 0 || t >= 1)
                    {
                        return progress;
                    }
                    return (float)(t < 0.5 ? Math.Pow(2, 20 * t - 10) / 2 : (2 - Math.Pow(2, 10 - 20 * t)) / 2);
                default:
                    return (float)(1 - (1 - t) * (1 - t));
            }
        }
    }
}
