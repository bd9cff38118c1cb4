// Stand-in for DOTween (Demigiant), not DOTween: tweens with ease, delay, update type, target,
// OnComplete and Kill.
using System;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// DOTween's values for the eases used; Unset takes the default, OutQuad.
    /// </summary>
    public enum Ease
    {
        Unset = 0,
        Linear = 1,
        InOutSine = 4,
        OutQuad = 6,
    }

    public abstract class Tween
    {
        internal float m_Duration;
        internal float m_Delay;
        internal Ease m_Ease = Ease.OutQuad;
        internal bool m_IsIndependentUpdate;
        internal TweenCallback m_OnComplete;
        internal bool m_IsActive = true;
        internal object m_Target;
        private bool m_IsStarted;
        private float m_Position;

        /// <summary>
        /// Stops the tween where it is, without calling OnComplete (src never asks to complete it).
        /// </summary>
        public void Kill(bool complete = false) => m_IsActive = false;

        /// <summary>
        /// The time from the start to the end, delay included.
        /// </summary>
        internal float FullDuration => m_Delay + m_Duration;

        internal void Step(float deltaTime) => Goto(m_Position + deltaTime);

        /// <summary>
        /// Moves to a time since the tween began, its delay included: the first move past the delay
        /// starts it, each move applies the eased value, and the one reaching the end completes it
        /// (unless a callback on the way killed it).
        /// </summary>
        internal void Goto(float position)
        {
            m_Position = position;
            if (!m_IsActive || position < m_Delay)
            {
                return;
            }
            if (!m_IsStarted)
            {
                m_IsStarted = true;
                Startup();
            }
            var t = m_Duration > 0f ? Mathf.Clamp01((position - m_Delay) / m_Duration) : 1f;
            Apply(m_Ease == Ease.Linear ? t : m_Ease == Ease.InOutSine ? -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f) : t * (2f - t));
            if (t >= 1f && m_IsActive)
            {
                m_IsActive = false;
                m_OnComplete?.Invoke();
            }
        }

        internal abstract void Startup();

        internal abstract void Apply(float easedTime);
    }

    /// <summary>
    /// Tweens a value of type T through a getter and a setter.
    /// </summary>
    public sealed class TweenerCore<T> : Tween
    {
        private readonly Core.DOGetter<T> m_Getter;
        private readonly Core.DOSetter<T> m_Setter;
        private readonly T m_EndValue;
        private readonly Func<T, T, float, T> m_Lerp;
        private T m_StartValue;

        internal TweenerCore(Core.DOGetter<T> getter, Core.DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            m_Getter = getter;
            m_Setter = setter;
            m_EndValue = endValue;
            m_Duration = duration;
            m_Lerp = lerp;
        }

        internal override void Startup() => m_StartValue = m_Getter();

        internal override void Apply(float easedTime) => m_Setter(m_Lerp(m_StartValue, m_EndValue, easedTime));
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_Ease = ease;
            return t;
        }

        /// <summary>
        /// True steps the tween on unscaled time, so it runs whatever the time scale.
        /// </summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.m_IsIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_Delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }
    }
}
