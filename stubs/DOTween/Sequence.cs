// Stand-in for DOTween (Demigiant), not DOTween: sequences of tweens and callbacks placed on one
// timeline.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// A timeline of nested tweens and callbacks, stepped as one tween (linear) that lasts until its
    /// last item ends; the driver steps only the sequence.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private List<(float Time, Tween Tween)> m_Items = new List<(float, Tween)>();
        private float m_LastTime;

        internal Sequence() => m_Ease = Ease.Linear;

        /// <summary>
        /// Places the tween at a time on the timeline.
        /// </summary>
        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Nest(t);
            m_LastTime = atPosition;
            m_Items.Add((atPosition, t));
            m_Duration = Mathf.Max(m_Duration, atPosition + t.FullDuration);
            return this;
        }

        /// <summary>
        /// Places the tween at the time of the last item inserted.
        /// </summary>
        public Sequence Join(Tween t) => Insert(m_LastTime, t);

        /// <summary>
        /// Calls back once the sequence reaches the time.
        /// </summary>
        public Sequence InsertCallback(float atPosition, TweenCallback callback) => Insert(atPosition, new Sequence().OnComplete(callback));

        /// <summary>
        /// Items run in time order, those at the same time in insertion order.
        /// </summary>
        internal override void Startup() => m_Items = m_Items.OrderBy(i => i.Time).ToList();

        internal override void Apply(float easedTime)
        {
            foreach (var (time, tween) in m_Items)
            {
                if (!m_IsActive)
                {
                    return;
                }
                tween.Goto(easedTime * m_Duration - time);
            }
        }
    }
}
