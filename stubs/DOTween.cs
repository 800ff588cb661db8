// Stand-in for DOTween (DG.Tweening): tweens and sequences that move a transform's scale or
// rotation from its start to its end value over their duration, linearly, one step each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InOutSine, OutBack, OutExpo }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float delay, elapsed;
        internal TweenCallback onComplete;

        /// <summary>Delay plus duration.</summary>
        internal abstract float Length { get; }

        /// <summary>Puts the target where it is the given time after the tween began.</summary>
        internal abstract void Apply(float time);

        public void Kill(bool complete = false)
        {
            DOTween.active.Remove(this);
            if (complete)
                Finish();
        }

        internal void Finish()
        {
            Apply(Length);
            onComplete?.Invoke();
        }
    }

    public sealed class Tweener : Tween
    {
        readonly float duration;
        readonly Func<Tweener, Action<float>> begin;
        Action<float> set;
        internal Vector3? from;

        /// <summary>begin reads the start value when the tween starts and returns the setter for progress 0 to 1.</summary>
        internal Tweener(float duration, Func<Tweener, Action<float>> begin)
        {
            this.duration = duration;
            this.begin = begin;
            DOTween.active.Add(this);
        }

        internal override float Length => delay + duration;

        internal override void Apply(float time)
        {
            if (time < delay)
                return;
            set ??= begin(this);
            set(duration <= 0f ? 1f : Math.Min(1f, (time - delay) / duration));
        }

        /// <summary>Starts from the given uniform value, applied at once.</summary>
        public Tweener From(float fromValue)
        {
            from = Vector3.one * fromValue;
            set = begin(this);
            set(0f);
            return this;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        float length, lastStart;

        internal Sequence() => DOTween.active.Add(this);

        internal override float Length => length;

        Sequence Insert(float at, Tween tween)
        {
            DOTween.active.Remove(tween);
            items.Add((at, tween));
            length = Math.Max(length, at + tween.Length);
            return this;
        }

        public Sequence Append(Tween tween)
        {
            lastStart = length;
            return Insert(length, tween);
        }

        public Sequence Join(Tween tween) => Insert(lastStart, tween);

        internal override void Apply(float time)
        {
            foreach ((float at, Tween tween) in items)
                if (time >= at)
                    tween.Apply(time - at);
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        public static Sequence Sequence() => new Sequence();

        internal static void Step(float deltaTime)
        {
            foreach (Tween tween in active.ToArray())
            {
                if (!active.Contains(tween))
                    continue;
                tween.elapsed += deltaTime;
                if (tween.elapsed < tween.Length)
                    tween.Apply(tween.elapsed);
                else
                {
                    active.Remove(tween);
                    tween.Finish();
                }
            }
        }

        internal static void Clear() => active.Clear();
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>Every tween moves linearly here.</summary>
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween => tween;

        public static T SetUpdate<T>(this T tween, bool isIndependentUpdate) where T : Tween => tween;

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(duration, tweener =>
            {
                Vector3 start = tweener.from ?? target.localScale;
                return progress => target.localScale = start + (endValue - start) * progress;
            });

        public static Tweener DOScale(this Transform target, float endValue, float duration) => target.DOScale(Vector3.one * endValue, duration);

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration) =>
            new Tweener(duration, tweener =>
            {
                Quaternion start = target.localRotation;
                return progress => target.localRotation = Quaternion.Lerp(start, endValue, progress);
            });
    }
}
