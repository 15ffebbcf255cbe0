// A plain stand-in for DOTween (DG.Tweening), which can't be had here: the tweens src/ starts.
// Every ease runs linear.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Flash }

    // Takes its start value when it begins, after its delay; tweens run side by side.
    public class Tween
    {
        internal static readonly List<Tween> running = new List<Tween>();
        readonly float duration;
        readonly Func<Action<float>> begin;
        Action<float> apply;
        float delay, elapsed;

        internal Tween(float duration, Func<Action<float>> begin)
        {
            this.duration = duration;
            this.begin = begin;
            running.Add(this);
        }

        /// <summary>
        /// The ease is ignored, so motion is linear; DOTween itself applies the chosen curve.
        /// </summary>
        public Tween SetEase(Ease ease) => this;
        public Tween SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        /// <summary>
        /// Tweens advance only through Step; DOTween updates its tweens itself every frame.
        /// </summary>
        internal static void Step(float deltaTime)
        {
            foreach (var t in running.ToArray())
            {
                if ((t.delay -= deltaTime) > 0) continue;
                t.apply ??= t.begin();
                t.elapsed += deltaTime;
                t.apply(Math.Min(1, t.elapsed / t.duration));
                if (t.elapsed >= t.duration) running.Remove(t);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform target, Vector3 endValue, float duration) => new Tween(duration, () =>
        {
            var start = target.position;
            return k => target.position = start + (endValue - start) * k;
        });

        public static Tween DOFade(this CanvasGroup target, float endValue, float duration) => new Tween(duration, () =>
        {
            float start = target.alpha;
            return k => target.alpha = start + (endValue - start) * k;
        });
    }
}
