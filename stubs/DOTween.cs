// Stand-in for the DG.Tweening (DOTween) tween library: tweens of alpha, scale, position, rotation and
// fill that really interpolate over the frames of the engine loop, in scaled or unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum LoopType { Restart, Yoyo }

    public enum Ease { Unset, Linear }

    public enum RotateMode { Fast, LocalAxisAdd }

    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool unscaled, paused, killed, started;
        internal TweenCallback onComplete;
        internal Action start;
        internal Action<float> apply;

        /// <summary>Runs one frame; the start values are read on the first one.</summary>
        internal void Tick(float dt, float unscaledDt)
        {
            if (target is UnityEngine.Object o && o == null)
            {
                killed = true;
                return;
            }
            if (!started)
            {
                started = true;
                start();
            }
            elapsed += unscaled ? unscaledDt : dt;
            int loop = duration > 0 ? (int)(elapsed / duration) : int.MaxValue;
            if (loops >= 0 && loop >= Math.Max(loops, 1))
            {
                apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f);
                killed = true;
                if (onComplete != null) onComplete();
                return;
            }
            float t = (elapsed - loop * duration) / duration;
            apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - t : t);
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            float from = 0;
            return Make(null, duration, () => from = getter().a, p =>
            {
                Color c = getter();
                c.a = from + (endValue - from) * p;
                setter(c);
            });
        }

        internal static Tweener Make(object target, float duration, Action start, Action<float> apply)
        {
            Tweener t = new Tweener { target = target, duration = duration, start = start, apply = apply };
            tweens.Add(t);
            return t;
        }

        internal static void Tick(float dt, float unscaledDt)
        {
            foreach (Tween t in tweens.ToArray())
                if (!t.killed && !t.paused) t.Tick(dt, unscaledDt);
            tweens.RemoveAll(t => t.killed);
        }

        internal static void Kill(object target)
        {
            foreach (Tween t in tweens)
                if (t.target == target) t.killed = true;
        }

        internal static void KillAll()
        {
            tweens.Clear();
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>-1 loops for ever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>True runs the tween on unscaled time.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        /// <summary>
        /// The ease is ignored, so every tween here moves linearly; DOTween applies the chosen ease
        /// and, when none is set, uses OutQuad.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    /// <summary>Each does nothing on a null tween.</summary>
    public static class TweenExtensions
    {
        /// <summary>
        /// complete is ignored, so the tween just stops where it is; in DOTween, true first jumps
        /// the tween to its end value and calls OnComplete.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false) { if (t != null) t.killed = true; }
        public static void Pause(this Tween t) { if (t != null) t.paused = true; }
        public static void Play(this Tween t) { if (t != null) t.paused = false; }
        public static bool IsActive(this Tween t) { return t != null && !t.killed; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = 0;
            return DOTween.Make(target, duration, () => from = target.alpha, p => target.alpha = from + (endValue - from) * p);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.ToAlpha(() => target.color, c => target.color = c, endValue, duration).Target(target);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            float from = 0;
            return DOTween.Make(target, duration, () => from = target.fillAmount, p => target.fillAmount = from + (endValue - from) * p);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return DOTween.Make(target, duration, () => from = target.localScale, p => target.localScale = Vector3.Lerp(from, Vector3.one * endValue, p));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float from = 0;
            return DOTween.Make(target, duration, () => from = target.localPosition.x, p =>
            {
                Vector3 v = target.localPosition;
                v.x = from + (endValue - from) * p;
                target.localPosition = v;
            });
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            float from = 0;
            return DOTween.Make(target, duration, () => from = target.position.x, p =>
            {
                Vector3 v = target.position;
                v.x = from + (endValue - from) * p;
                target.position = v;
            });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            float from = 0;
            return DOTween.Make(target, duration, () => from = target.position.y, p =>
            {
                Vector3 v = target.position;
                v.y = from + (endValue - from) * p;
                target.position = v;
            });
        }

        /// <summary>Only LocalAxisAdd is served: the rotation turns by endValue over the tween.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Quaternion from = Quaternion.identity;
            // mode is ignored, so Fast also turns by endValue from the start rotation; in DOTween,
            // Fast turns the target to endValue as its final rotation.
            return DOTween.Make(target, duration, () => from = target.rotation, p => target.rotation = from * Quaternion.Euler(endValue * p));
        }

        /// <summary>Swings about the start rotation, fading out, and ends on it.</summary>
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Quaternion from = Quaternion.identity;
            // elasticity is ignored here; in DOTween it sets, from 0 to 1, how far each swing goes
            // back past the start rotation.
            return DOTween.Make(target, duration, () => from = target.rotation,
                p => target.rotation = from * Quaternion.Euler(punch * ((1f - p) * (float)Math.Sin(p * vibrato * Math.PI))));
        }

        /// <summary>Kills the tweens made on this target.</summary>
        public static void DOKill(this Component target)
        {
            DOTween.Kill(target);
        }

        private static Tweener Target(this Tweener t, object target)
        {
            t.target = target;
            return t;
        }
    }
}
