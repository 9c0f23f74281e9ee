// Stand-in for the DOTween tween library (DG.Tweening): alpha fades of UI graphics with an ease, a
// delay and a completion callback, moved frame by frame by EngineLoop, and their kill.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { InSine, OutSine }

    public static class DOTween
    {
        internal static readonly List<Tweener> Tweens = new List<Tweener>();
    }

    public class Tweener
    {
        internal readonly Graphic Target;
        private readonly float _endValue, _duration, _createdAt = Time.timeSinceLevelLoad;
        private float _startValue, _delay;
        private bool _started;
        private Ease _ease;
        private Action _onComplete;

        internal Tweener(Graphic target, float endValue, float duration)
        {
            Target = target;
            _endValue = endValue;
            _duration = duration;
        }

        public Tweener SetEase(Ease ease)
        {
            _ease = ease;
            return this;
        }

        public Tweener SetDelay(float delay)
        {
            _delay = delay;
            return this;
        }

        public Tweener OnComplete(Action action)
        {
            _onComplete = action;
            return this;
        }

        /// <summary>
        /// After the delay, moves the alpha from its value when the tween began towards the end value
        /// along the ease; true, after running OnComplete, once the duration has passed.
        /// </summary>
        internal bool Update()
        {
            var elapsed = Time.timeSinceLevelLoad - _createdAt - _delay + EngineLoop.Margin;
            if (elapsed < 0)
                return false;
            if (!_started)
            {
                _startValue = Target.color.a;
                _started = true;
            }
            var t = Math.Min(1, elapsed / _duration);
            var eased = _ease == Ease.InSine ? 1 - Math.Cos(t * Math.PI / 2) : Math.Sin(t * Math.PI / 2);
            var color = Target.color;
            color.a = (float)(_startValue + (_endValue - _startValue) * eased);
            Target.color = color;
            if (t < 1)
                return false;
            _onComplete?.Invoke();
            return true;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            var tween = new Tweener(target, endValue, duration);
            DOTween.Tweens.Add(tween);
            return tween;
        }

        /// <summary>Stops the target's tweens where they are, without completing them.</summary>
        public static void DOKill(this Component target) => DOTween.Tweens.RemoveAll(tween => tween.Target == target);
    }
}
