// Small working replacement for DOTween (DG.Tweening), not the real library: written from the
// game's calls only. Tweens advance with the frame time on a runner object and really move, fade
// and scale their targets.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>Flash and InFlash mark obstacle motions in the level data; as eases they run linear.</summary>
    public enum Ease
    {
        Linear,
        InOutSine,
        InBack,
        Flash,
        InFlash,
        INTERNAL_Custom
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public class Tweener
    {
        private readonly UnityEngine.Object target;
        private readonly Func<Vector3> getter;
        private readonly Action<Vector3> setter;
        private readonly Vector3 endValue;
        private readonly float duration;
        private Vector3 startValue;
        private bool started;
        private float elapsed;
        private float delay;
        private int loops = 1;
        private LoopType loopType;
        /// <summary>
        /// Tweens without SetEase run linear here, where DOTween's default ease is OutQuad.
        /// </summary>
        private Ease ease = Ease.Linear;
        private AnimationCurve curve;
        private Action onComplete;
        internal bool killed;

        internal Tweener(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            TweenRunner.Add(this);
        }

        /// <summary>-1 loops forever.</summary>
        public Tweener SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops == 0 ? 1 : loops;
            this.loopType = loopType;
            return this;
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tweener SetEase(AnimationCurve curve)
        {
            ease = Ease.INTERNAL_Custom;
            this.curve = curve;
            return this;
        }

        public Tweener SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        /// <summary>Runs after the last loop.</summary>
        public Tweener OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>Stops where it is, without completing.</summary>
        public void Kill()
        {
            killed = true;
        }

        /// <summary>The start value is taken when the delay has passed; a destroyed target ends the tween.</summary>
        internal void Update(float deltaTime)
        {
            if (target == null)
            {
                killed = true;
                return;
            }
            elapsed += deltaTime;
            if (elapsed < delay)
            {
                return;
            }
            if (!started)
            {
                started = true;
                startValue = getter();
            }
            float t = elapsed - delay;
            int loop = duration > 0 ? (int)(t / duration) : int.MaxValue;
            bool done = loops > 0 && loop >= loops;
            float position = 1;
            if (done)
            {
                loop = loops - 1;
            }
            else
            {
                position = (t - loop * duration) / duration;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                position = 1 - position;
            }
            setter(startValue + (endValue - startValue) * Evaluate(position));
            if (done)
            {
                killed = true;
                onComplete?.Invoke();
            }
        }

        private float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.InOutSine:
                    return -((float)Math.Cos(Math.PI * t) - 1) / 2;
                case Ease.InBack:
                    // Pulls back a little before it runs to the end.
                    return 2.70158f * t * t * t - 1.70158f * t * t;
                case Ease.INTERNAL_Custom:
                    // Reads the curve at the 0 to 1 position directly, where DOTween's EaseCurve
                    // first scales that position by the time of the curve's last key.
                    return curve.Evaluate(t);
                default:
                    return t;
            }
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        private static TweenRunner instance;
        private static readonly List<Tweener> tweens = new List<Tweener>();

        internal static void Add(Tweener tweener)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            tweens.Add(tweener);
        }

        private void Update()
        {
            foreach (Tweener t in tweens.ToArray())
            {
                if (!t.killed)
                {
                    t.Update(Time.deltaTime);
                }
            }
            tweens.RemoveAll(t => t.killed);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration) =>
            new Tweener(target, () => target.anchoredPosition3D, v => target.anchoredPosition3D = v, endValue, duration);

        /// <summary>Fades the alpha of an Image or a Text.</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            new Tweener(target, () => new Vector3(target.color.a, 0, 0), v => target.color = new Color(target.color.r, target.color.g, target.color.b, v.x), new Vector3(endValue, 0, 0), duration);

        /// <summary>
        /// Sets transform.position directly each frame, where DOTween's Rigidbody DOMove moves the
        /// body through MovePosition.
        /// </summary>
        public static Tweener DOMove(this Rigidbody target, Vector3 endValue, float duration) =>
            new Tweener(target, () => target.transform.position, v => target.transform.position = v, endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration);
    }
}
