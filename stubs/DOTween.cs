// Stand-in for DOTween (DG.Tweening), not its code: the three shortcuts the game calls move their
// value linearly over scaled time, updated by a hidden "[DOTween]" object kept across scenes.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public class Tween
    {
        internal Object target;
        internal float duration, elapsed;
        internal Action<float> apply;
        internal Action complete;

        /// <summary>
        /// Runs once, at the end.
        /// </summary>
        public Tween OnComplete(Action action)
        {
            complete = action;
            return this;
        }
    }

    public static class ShortcutExtensions
    {
        static TweenRunner _runner;

        public static Tween DOFade(this Image target, float endValue, float duration)
        {
            var from = target.color.a;
            return Add(target, duration, t =>
            {
                var c = target.color;
                c.a = from + (endValue - from) * t;
                target.color = c;
            });
        }

        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            var from = target.localScale;
            return Add(target, duration, t => target.localScale = from + (Vector3.one * endValue - from) * t);
        }

        public static Tween DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            var from = target.localPosition.x;
            return Add(target, duration, t =>
            {
                var p = target.localPosition;
                p.x = from + (endValue - from) * t;
                target.localPosition = p;
            });
        }

        static Tween Add(Object target, float duration, Action<float> apply)
        {
            if (_runner == null)
            {
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<TweenRunner>();
            }
            var tween = new Tween { target = target, duration = duration, apply = apply };
            _runner.tweens.Add(tween);
            return tween;
        }
    }

    class TweenRunner : MonoBehaviour
    {
        internal readonly List<Tween> tweens = new List<Tween>();

        private void Update()
        {
            foreach (var tween in tweens.ToArray())
            {
                if (tween.target == null)
                {
                    tweens.Remove(tween);
                    continue;
                }
                tween.elapsed += Time.deltaTime;
                // Progress here is elapsed time over duration with no easing, whereas DOTween
                // eases tweens with OutQuad by default unless the tween or its settings pick
                // another ease.
                var t = tween.duration <= 0 ? 1 : Math.Min(1, tween.elapsed / tween.duration);
                tween.apply(t);
                if (t < 1)
                    continue;
                tweens.Remove(tween);
                tween.complete?.Invoke();
            }
        }
    }
}
