// Stands in for DOTween (DG.Tweening): DOScaleY, SetEase, SetDelay, OnComplete and DOKill, on the
// engine clock through TweenRun.
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { InSine, OutSine }
    public delegate void TweenCallback();

    public class Tweener
    {
        internal TweenRun run;
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            float from = 0;
            // Without SetEase this run stays linear, unlike DOTween, whose default ease is
            // OutQuad.
            var run = new TweenRun(target.gameObject) { duration = duration };
            run.begin = () => from = target.localScale.y;
            run.apply = f => { var s = target.localScale; s.y = from + (endValue - from) * f; target.localScale = s; };
            return new Tweener { run = run };
        }

        /// <summary>Stops the object's tweens without their completions.</summary>
        public static void DOKill(this Component target) { LeanTween.cancel(target.gameObject); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tweener
        {
            t.run.ease = TweenRun.Ease(ease == Ease.InSine ? "easeInSine" : "easeOutSine");
            return t;
        }
        public static T SetDelay<T>(this T t, float delay) where T : Tweener { t.run.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tweener { t.run.complete = () => action(); return t; }
    }
}
