// Stand-in for DOTween's DG.Tweening.DOTween, its shortcut extensions and getter/setter delegates (members src/ calls).
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T value);
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>Options of vector tweens: snapping rounds every written value to whole numbers.</summary>
    public struct VectorOptions
    {
        public bool snapping;

        internal Vector3 Apply(Vector3 v)
        {
            return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        }
    }
}

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new Tweener(() =>
            {
                Color start = getter();
                return t => setter(Color.LerpUnclamped(start, endValue, t));
            }, duration);
        }

        /// <summary>Tweens only the alpha of a colour.</summary>
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return new Tweener(() =>
            {
                float start = getter().a;
                return t =>
                {
                    Color c = getter();
                    c.a = Mathf.LerpUnclamped(start, endValue, t);
                    setter(c);
                };
            }, duration);
        }

        internal static Tweener ToVector(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, bool snapping)
        {
            var options = new VectorOptions { snapping = snapping };
            return new Tweener(() =>
            {
                Vector3 start = getter();
                return t => setter(options.Apply(Vector3.LerpUnclamped(start, endValue, t)));
            }, duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            // Only a Tweener takes the ease in this stub, so SetEase on a Sequence does nothing,
            // whereas DOTween applies the ease to the whole sequence.
            if (tween is Tweener tweener)
                tweener.Ease = ease;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.ToVector(() => target.position, v => target.position = v, endValue, duration, snapping);
        }

        /// <summary>Moves only the y of the position; x and z are kept as they are at each step.</summary>
        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.ToVector(() => target.position, v => target.position = new Vector3(target.position.x, v.y, target.position.z),
                new Vector3(0f, endValue, 0f), duration, snapping);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.ToVector(() => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, snapping);
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return DOTween.ToAlpha(() => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this TMP_Text target, float endValue, float duration)
        {
            return DOTween.ToAlpha(() => target.color, c => target.color = c, endValue, duration);
        }
    }
}
