// Stand-in for DOTween (DG.Tweening): the tweens the scripts call. Each moves its value over the
// engine's frames for its duration, eased as DOTween's default ease (OutQuad); Kill stops it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        InFlash = 33, OutFlash = 34
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal bool killed;
        internal Action<float> apply;

        public void Kill(bool complete = false)
        {
            if (killed)
            {
                return;
            }
            if (complete)
            {
                apply(1f);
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
            apply(1 - (1 - t) * (1 - t));
            if (t >= 1f)
            {
                killed = true;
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
            // In this stub, tweens match only when their target is the same reference; DOTween's
            // Kill also matches tweens by their id.
            List<Tween> matching = tweens.Where(t => ReferenceEquals(t.target, targetOrId) && !t.killed).ToList();
            foreach (Tween tween in matching)
            {
                tween.Kill(complete);
            }
            return matching.Count;
        }
    }

    public static class ShortcutExtensions
    {
        private static Tweener Make(object target, float duration, Action<float> apply)
        {
            return DOTween.Add(new Tweener { target = target, duration = duration, apply = apply });
        }

        /// <summary>
        /// This stub ignores snapping, unlike DOTween, which rounds the moved values to whole
        /// numbers when snapping is true.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = target.localPosition;
            return Make(target, duration, t => target.localPosition = Vector3.LerpUnclamped(start, endValue, t));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localScale;
            return Make(target, duration, t => target.localScale = Vector3.LerpUnclamped(start, endValue, t));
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
