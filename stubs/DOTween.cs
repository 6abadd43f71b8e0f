// Stand-in for the DOTween tweening library: real tweens driven by the stand-in player loop's
// simulated time (DOTween.Tick), limited to the members the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// DOTween has many more eases; only these five exist here.
    /// </summary>
    public enum Ease
    {
        Linear, InOutSine, OutQuad, OutCubic, OutElastic
    }

    /// <summary>
    /// DOTween's LoopType also has Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType
    {
        Restart, Yoyo
    }

    public enum RotateMode
    {
        // Rotates through the full difference between the start and end angles, no shortest path.
        FastBeyond360
    }

    public abstract class Tween
    {
        internal object m_Target;
        internal float m_Delay;
        internal int m_Loops = 1;
        internal LoopType m_LoopType = LoopType.Restart;
        internal Ease m_Ease = Ease.OutQuad;
        internal TweenCallback m_OnUpdate;
        internal TweenCallback m_OnComplete;
        internal bool m_Killed;
        internal bool m_Complete;

        // Advances by dt: first the delay, then the tween itself. Returns the time left over once
        // complete, or -1 while still running.
        internal float Advance(float dt)
        {
            if (m_Delay > 0)
            {
                float used = Math.Min(dt, m_Delay);
                m_Delay -= used;
                dt -= used;
                if (m_Delay > 0)
                    return -1;
            }

            float left = Run(dt);
            m_OnUpdate?.Invoke();
            if (left >= 0)
            {
                m_Complete = true;
                m_OnComplete?.Invoke();
            }
            return left;
        }

        internal abstract float Run(float dt);

        internal virtual void Kill()
        {
            m_Killed = true;
        }

        internal virtual bool Drives(object target)
        {
            return target != null && ReferenceEquals(m_Target, target);
        }

        // True when the target is a UnityEngine.Object that has been destroyed.
        internal virtual bool IsTargetGone()
        {
            return m_Target is UnityEngine.Object obj && obj == null;
        }
    }

    public class Tweener : Tween
    {
        private readonly float m_Duration;
        private readonly Func<Action<float>> m_Begin;
        private Action<float> m_Apply;
        private float m_Elapsed;
        private int m_LoopsDone;

        // begin reads the start value when the tween starts playing and returns the function that
        // sets the value for an eased position (0 = start, 1 = end).
        internal Tweener(object target, float duration, Func<Action<float>> begin)
        {
            m_Target = target;
            m_Duration = duration;
            m_Begin = begin;
        }

        internal override float Run(float dt)
        {
            if (m_Apply == null)
                m_Apply = m_Begin();

            m_Elapsed += dt;
            bool done = false;
            while (m_Elapsed >= m_Duration)
            {
                if (m_Loops >= 0 && m_LoopsDone + 1 >= m_Loops)
                {
                    done = true;
                    break;
                }
                if (m_Duration <= 0)
                    break;
                m_Elapsed -= m_Duration;
                m_LoopsDone++;
            }

            float time = done ? m_Duration : Math.Min(m_Elapsed, m_Duration);
            if (m_LoopType == LoopType.Yoyo && m_LoopsDone % 2 == 1)
                time = m_Duration - time;
            m_Apply(Evaluate(m_Ease, m_Duration > 0 ? time / m_Duration : 1));
            return done ? m_Elapsed - m_Duration : -1;
        }

        private static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutSine:
                    return -0.5f * (MathF.Cos(MathF.PI * t) - 1);
                case Ease.OutCubic:
                    return (t - 1) * (t - 1) * (t - 1) + 1;
                case Ease.OutElastic:
                {
                    // DOTween's defaults: amplitude 1.70158, period 0.3 of the duration.
                    if (t <= 0)
                        return 0;
                    if (t >= 1)
                        return 1;
                    const float amplitude = 1.70158f;
                    const float period = 0.3f;
                    float s = period / (2 * MathF.PI) * MathF.Asin(1 / amplitude);
                    return amplitude * MathF.Pow(2, -10 * t) * MathF.Sin((t - s) * 2 * MathF.PI / period) + 1;
                }
                default:
                    return -t * (t - 2);
            }
        }
    }

    // Plays its appended tweens one after another; its own loops and ease are not used.
    public sealed class Sequence : Tween
    {
        /// <summary>
        /// In DOTween, SetLoops and SetEase on a sequence loop and ease the whole sequence; here
        /// they are stored but Run never reads them.
        /// </summary>
        internal readonly List<Tween> m_Children = new List<Tween>();
        private int m_Index;

        internal override float Run(float dt)
        {
            while (m_Index < m_Children.Count)
            {
                float left = m_Children[m_Index].Advance(dt);
                if (left < 0)
                    return -1;
                dt = left;
                m_Index++;
            }
            return dt;
        }

        internal override void Kill()
        {
            base.Kill();
            foreach (Tween child in m_Children)
                child.Kill();
        }

        internal override bool Drives(object target)
        {
            return base.Drives(target) || m_Children.Exists(c => c.Drives(target));
        }

        internal override bool IsTargetGone()
        {
            return base.IsTargetGone() || m_Children.Exists(c => c.IsTargetGone());
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> m_Tweens = new List<Tween>();

        /// <summary>
        /// Returns nothing here, while DOTween's KillAll returns the number of tweens killed and
        /// takes an optional complete flag.
        /// </summary>
        public static void KillAll()
        {
            foreach (Tween t in m_Tweens)
                t.Kill();
            m_Tweens.Clear();
        }

        // Capacity only matters for DOTween's pooling; nothing to do here.
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity)
        {
        }

        // Every live tween is playing (there is no pause), so alsoCheckIfIsPlaying changes nothing.
        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            return m_Tweens.Exists(t => !t.m_Killed && !t.m_Complete && t.Drives(targetOrId));
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new Tweener(null, duration, () =>
            {
                float from = getter();
                return p => setter(from + (endValue - from) * p);
            }));
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            m_Tweens.Add(tween);
            return tween;
        }

        // A tween appended to a sequence is driven by the sequence only.
        internal static void Remove(Tween tween)
        {
            m_Tweens.Remove(tween);
        }

        internal static int Kill(object target)
        {
            int count = 0;
            foreach (Tween t in m_Tweens)
            {
                if (!t.m_Killed && !t.m_Complete && t.Drives(target))
                {
                    t.Kill();
                    count++;
                }
            }
            m_Tweens.RemoveAll(t => t.m_Killed);
            return count;
        }

        // Called by the stand-in player loop once per frame.
        internal static void Tick(float deltaTime)
        {
            foreach (Tween t in m_Tweens.ToArray())
            {
                if (t.m_Killed || t.m_Complete)
                    continue;
                if (t.IsTargetGone())
                {
                    t.Kill();
                    continue;
                }
                t.Advance(deltaTime);
            }
            m_Tweens.RemoveAll(t => t.m_Killed || t.m_Complete);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return p => target.localScale = from + (endValue - from) * p;
            }));
        }

        /// <summary>
        /// DOTween's DORotate tweens the world rotation; here it sets eulerAngles, which the
        /// Transform stub keeps as local angles, and the mode argument is not read.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                Vector3 from = target.eulerAngles;
                return p => target.eulerAngles = from + (endValue - from) * p;
            }));
        }

        /// <summary>
        /// DOTween's DOKill also takes an optional complete flag, which this stub lacks.
        /// </summary>
        public static int DOKill(this Component target)
        {
            return DOTween.Kill(target);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.m_Loops = loops == 0 ? 1 : loops;
            t.m_LoopType = loopType;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_Ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_Delay = delay;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            DOTween.Remove(t);
            s.m_Children.Add(t);
            return s;
        }
    }
}
