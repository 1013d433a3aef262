// Stand-in for DOTween (DG.Tweening): the tweens the scripts call. Each moves its value over the
// engine's frames for its duration, then runs OnComplete; Kill stops it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset = 0, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc,
        InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce,
        Flash, InFlash, OutFlash, InOutFlash
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal bool killed;
        internal Ease ease = Ease.OutQuad;
        internal Action onComplete;
        internal Action<float> apply;

        public bool IsActive()
        {
            return !killed;
        }

        public void Kill(bool complete = false)
        {
            if (killed)
            {
                return;
            }
            if (complete)
            {
                apply(1f);
                killed = true;
                onComplete?.Invoke();
            }
            killed = true;
        }

        internal void Step(float delta)
        {
            if (target is UnityEngine.Object o && o == null)
            {
                killed = true;
                return;
            }
            elapsed += delta;
            float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
            apply(Eased(t));
            if (t >= 1f)
            {
                killed = true;
                onComplete?.Invoke();
            }
        }

        private float Eased(float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                case Ease.Flash:
                case Ease.InFlash:
                case Ease.OutFlash:
                case Ease.InOutFlash:
                    return t;
                case Ease.InQuad:
                    return t * t;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2 * t * t : 1 - (float)Math.Pow(-2 * t + 2, 2) / 2;
                default:
                    return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        private static bool hooked;

        internal static T Add<T>(T tween) where T : Tween
        {
            if (!hooked)
            {
                hooked = true;
                EngineHooks.OnFrame(Update);
                EngineHooks.OnReset(() => tweens.Clear());
            }
            tweens.Add(tween);
            return tween;
        }

        private static void Update()
        {
            foreach (Tween tween in tweens.ToList())
            {
                if (!tween.killed)
                {
                    tween.Step(Time.deltaTime);
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            List<Tween> matching = tweens.Where(t => ReferenceEquals(t.target, targetOrId) && !t.killed).ToList();
            foreach (Tween tween in matching)
            {
                tween.Kill(complete);
            }
            return matching.Count;
        }

        public static int KillAll(bool complete = false)
        {
            List<Tween> all = tweens.Where(t => !t.killed).ToList();
            foreach (Tween tween in all)
            {
                tween.Kill(complete);
            }
            return all.Count;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, Action action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        private static Tweener Make(object target, float duration, Action<float> apply)
        {
            return DOTween.Add(new Tweener { target = target, duration = duration, apply = apply });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = target.localPosition;
            return Make(target, duration, t => target.localPosition = Vector3.LerpUnclamped(start, endValue, t));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = target.position;
            return Make(target, duration, t => target.position = Vector3.LerpUnclamped(start, endValue, t));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localScale;
            return Make(target, duration, t => target.localScale = Vector3.LerpUnclamped(start, endValue, t));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            Quaternion start = target.localRotation;
            return Make(target, duration, t => target.localRotation = Quaternion.Slerp(start, endValue, t));
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
