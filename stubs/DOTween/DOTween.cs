// Stand-in for DOTween (DG.Tweening): the two tweens the game plays, stepped by the engine
// stand-in's frames.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener
    {
        internal TweenCallback onComplete;

        public Tweener OnComplete(TweenCallback p_action)
        {
            onComplete = p_action;
            return this;
        }
    }

    public static class ShortcutExtensions
    {
        // Moves the colour's alpha to the end value over the duration.
        public static Tweener DOFade(this Image p_image, float p_endValue, float p_duration)
        {
            float start = p_image.color.a;
            return Play(p_duration, t => p_image.color.a = start + (p_endValue - start) * t);
        }

        // Jitters the object by up to the strength for the duration, then puts it back.
        public static Tweener DOShakePosition(this Transform p_target, float p_duration, float p_strength, int p_vibrato, float p_randomness, bool p_snapping, bool p_fadeOut)
        {
            Vector3 origin = p_target.localPosition;
            return Play(p_duration, t => p_target.localPosition = t < 1 ? origin + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0) * p_strength : origin);
        }

        static Tweener Play(float p_duration, Action<float> p_apply)
        {
            Tweener tween = new Tweener();
            float elapsed = 0;
            Engine.tweens.Add(() =>
            {
                elapsed += Time.deltaTime;
                float t = Mathf.Min(elapsed / p_duration, 1);
                p_apply(t);
                if (t < 1) return true;
                tween.onComplete?.Invoke();
                return false;
            });
            return tween;
        }
    }
}
