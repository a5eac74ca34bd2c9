// Stand-in for DOTween's static DOTween class, its settings/extension methods and the shortcut tweens on engine types.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() { return new Sequence(); }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new Tweener(duration, () => { float s = getter(); return f => setter(s + (endValue - s) * f); });
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new Tweener(duration, () =>
            {
                Color s = getter();
                return f => setter(new Color(s.r + (endValue.r - s.r) * f, s.g + (endValue.g - s.g) * f, s.b + (endValue.b - s.b) * f, s.a + (endValue.a - s.a) * f));
            });
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return To(() => getter().a, a => { Color c = getter(); c.a = a; setter(c); }, endValue, duration);
        }

        /// <summary>
        /// Internal in this stub, while DOTween's own Vector3 overload of To is public.
        /// </summary>
        internal static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new Tweener(duration, () => { Vector3 s = getter(); return f => setter(s + (endValue - s) * f); });
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        /// <summary>
        /// SetLoops takes no LoopType here, so every loop restarts; DOTween also offers Yoyo and
        /// Incremental loops.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) { if (t != null) t.DoKill(complete); }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.localPosition.x, x => { Vector3 p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.localPosition.y, y => { Vector3 p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration);
        }

        // The arc's height is jumpPower above the straight line, once per jump.
        public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            // Returns one Tweener and takes no snapping argument here. DOTween's DOLocalJump
            // returns a Sequence.
            return new Tweener(duration, () =>
            {
                Vector3 s = target.localPosition;
                return f =>
                {
                    float p = f * numJumps % 1f;
                    if (f >= 1f) p = 0f;
                    target.localPosition = s + (endValue - s) * f + new Vector3(0, jumpPower * 4 * p * (1 - p), 0);
                };
            });
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration)
        {
            return DOTween.To(() => target.value, v => target.value = v, endValue, duration);
        }
    }
}
