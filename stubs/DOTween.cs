// Stand-in for DOTween (DG.Tweening): tweens move a value from where it is when they start to
// the end value as Engine.Frame runs them; a Sequence plays its tweens one after another.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only two eases exist here, while DOTween has many more. Tweens default to OutQuad as in
    /// DOTween, computed here as t × (2 − t).
    /// </summary>
    public enum Ease { OutQuad, Linear }

    public class Tween
    {
        private readonly Func<Action<float>> begin;
        private Action<float> apply;
        private float elapsed;
        internal readonly float duration;
        internal Ease ease = Ease.OutQuad;
        internal Action onComplete;

        /// <summary>begin reads the start value when the tween starts and returns the setter for
        /// a progress from 0 to 1.</summary>
        internal Tween(float duration, Func<Action<float>> begin)
        {
            this.duration = duration;
            this.begin = begin;
            DOTween.active.Add(this);
        }

        /// <summary>Advances the tween; true once it has ended.</summary>
        internal virtual bool Advance(float deltaTime)
        {
            if (apply == null) apply = begin();
            elapsed += deltaTime;
            float t = duration <= 0 ? 1 : Math.Min(elapsed / duration, 1);
            apply(ease == Ease.Linear ? t : t * (2 - t));
            if (t < 1) return false;
            onComplete?.Invoke();
            return true;
        }

        /// <summary>Stops the tween; with complete, it first jumps to its end.</summary>
        public void Kill(bool complete = false)
        {
            if (DOTween.active.Remove(this) && complete) while (!Advance(float.MaxValue)) { }
        }
    }

    public class Sequence : Tween
    {
        private readonly Queue<Tween> tweens = new Queue<Tween>();

        internal Sequence() : base(0, null) { }

        public Sequence Append(Tween tween)
        {
            DOTween.active.Remove(tween);
            tweens.Enqueue(tween);
            return this;
        }

        /// <summary>
        /// Play does nothing but return the sequence, which advances from its creation either way.
        /// </summary>
        public Sequence Play() { return this; }

        internal override bool Advance(float deltaTime)
        {
            if (tweens.Count > 0 && tweens.Peek().Advance(deltaTime)) tweens.Dequeue();
            if (tweens.Count > 0) return false;
            onComplete?.Invoke();
            return true;
        }
    }

    public static class DOTween
    {
        internal static List<Tween> active = new List<Tween>();

        public static Sequence Sequence() { return new Sequence(); }

        internal static void Update(float deltaTime)
        {
            foreach (var tween in active.ToArray())
            {
                if (active.Contains(tween) && tween.Advance(deltaTime)) active.Remove(tween);
            }
        }

        internal static void KillAll() { active.Clear(); }
    }

    public static class ShortcutExtensions
    {
        private static Tween Float(float duration, Func<float> get, Action<float> set, float end)
        {
            return new Tween(duration, () =>
            {
                float start = get();
                return t => set(start + (end - start) * t);
            });
        }

        public static Tween DOMoveX(this Transform target, float endValue, float duration)
        {
            return Float(duration, () => target.position.x, x => target.position = target.position.ChangeAxis(0, x), endValue);
        }

        public static Tween DOMoveY(this Transform target, float endValue, float duration)
        {
            return Float(duration, () => target.position.y, y => target.position = target.position.ChangeAxis(1, y), endValue);
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tween(duration, () =>
            {
                var start = target.localScale;
                return t => target.localScale = start + (endValue - start) * t;
            });
        }

        /// <summary>Moves to endValue while adding numJumps arcs of jumpPower height.</summary>
        public static Tween DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            var tween = new Tween(duration, () =>
            {
                var start = target.position;
                return t =>
                {
                    float phase = t * numJumps % 1;
                    float arc = t >= 1 ? 0 : 4 * jumpPower * phase * (1 - phase);
                    target.position = start + (endValue - start) * t + Vector3.up * arc;
                };
            });
            tween.ease = Ease.Linear;
            return tween;
        }

        public static Tween DOFade(this Image target, float endValue, float duration)
        {
            return Float(duration, () => target.color.a, a => target.color.a = a, endValue);
        }

        public static Tween DOFade(this AudioSource target, float endValue, float duration)
        {
            return Float(duration, () => target.volume, v => target.volume = v, endValue);
        }

        public static Tween DOPitch(this AudioSource target, float endValue, float duration)
        {
            return Float(duration, () => target.pitch, p => target.pitch = p, endValue);
        }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T OnComplete<T>(this T tween, Action action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }

        private static Vector3 ChangeAxis(this Vector3 v, int axis, float value)
        {
            if (axis == 0) v.x = value;
            else v.y = value;
            return v;
        }
    }
}
