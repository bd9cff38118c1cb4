/*
 * Plays named UI animations built from UIAnimEffect lists, in two kinds: states, which have
 * separate apply and remove effects, and one-shot actions. Callers pass a string ID, and the first
 * entry with that ID is used. An unknown ID plays nothing, reports zero duration and runs any
 * completion callback at once. Each state or action keeps at most one live DOTween sequence,
 * stored per entry, so starting it again kills the previous run before the new effects are added.
 * A non-immediate run's completion fires when its longest effect ends.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Scaffold.UI.Animations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Scaffold.UI
{
    [DisallowMultipleComponent]
    public class UIAnimations : MonoBehaviour
    {
        /// <summary>
        /// Five default state entries with no effects, so a newly added component already lists
        /// these IDs, ready for effects to be filled in.
        /// </summary>
        [FormerlySerializedAs("m_Animations")]
        [SerializeField] private StateData[] m_States =
        {
            new() { m_ID = "Selected" },
            new() { m_ID = "Hovered" },
            new() { m_ID = "Pressed" },
            new() { m_ID = "Disabled" },
            new() { m_ID = "Toggled" },
        };

        [SerializeField] private ActionData[] m_Actions = { };

        /// <summary>
        /// Keyed by the entry itself, so applying and removing the same state share one slot: a
        /// remove started during an apply kills the apply's sequence, and that apply's completion
        /// never runs.
        /// </summary>
        private readonly Dictionary<StateData, Sequence> m_StateSequences = new();
        private readonly Dictionary<ActionData, Sequence> m_ActionSequences = new();

        [System.Serializable]
        private class StateData
        {
            public string m_ID;
            public UIAnimEffect[] m_Apply;
            public UIAnimEffect[] m_Remove;
        }

        [System.Serializable]
        private class ActionData
        {
            public string m_ID;
            public UIAnimEffect[] m_Anim;
        }

        /// <summary>
        /// Reports how long the apply effects take, which is the largest Duration among them,
        /// without playing anything; an unknown ID gives 0.
        /// </summary>
        public float GetApplyDuration(string animID)
        {
            var anim = m_States.FirstOrDefault(a => a.m_ID == animID);
            if (anim == null) return 0;
            return GetDuration(anim.m_Apply);
        }

        public float GetRemoveDuration(string animID)
        {
            var anim = m_States.FirstOrDefault(a => a.m_ID == animID);
            if (anim == null) return 0;
            return GetDuration(anim.m_Remove);
        }

        /// <summary>
        /// Looks only in m_Actions, so passing a state ID here gives 0.
        /// </summary>
        public float GetActionDuration(string animID)
        {
            var anim = m_Actions.FirstOrDefault(a => a.m_ID == animID);
            if (anim == null) return 0;
            return GetDuration(anim.m_Anim);
        }

        /// <summary>
        /// Apply and Remove only fix isApply and come here. A null or whitespace ID is treated as
        /// unknown before any lookup.
        /// </summary>
        public void SetState(string animID, bool isApply, bool immediately = false, System.Action onComplete = null)
        {
            var anim = string.IsNullOrWhiteSpace(animID) ? null : m_States.FirstOrDefault(a => a.m_ID == animID);

            // With no such state, or no effects for this direction, the completion callback still
            // runs, so callers waiting on it are never left hanging.
            if (anim == null || (isApply ? anim.m_Apply : anim.m_Remove).Length == 0)
            {
                onComplete?.Invoke();
                return;
            }

            PlayStateAnim(anim, isApply, immediately, onComplete);
        }

        public void Apply(string animID, bool immediately = false, System.Action onComplete = null)
        {
            SetState(animID, true, immediately, onComplete);
        }

        public void Remove(string animID, bool immediately = false, System.Action onComplete = null)
        {
            SetState(animID, false, immediately, onComplete);
        }

        public void PlayAction(string animID, bool immediately = false, System.Action onComplete = null)
        {
            // Unlike SetState, an action with an empty effect list still goes through
            // PlayActionAnim; when not immediate, its completion is inserted at time 0 in a new
            // sequence.
            var anim = string.IsNullOrWhiteSpace(animID) ? null : m_Actions.FirstOrDefault(a => a.m_ID == animID);
            if (anim == null)
            {
                onComplete?.Invoke();
                return;
            }

            PlayActionAnim(anim, immediately, onComplete);
        }

        private void PlayStateAnim(StateData anim, bool isApply, bool immediately, System.Action onComplete)
        {
            if (m_StateSequences.TryGetValue(anim, out var seq))
            {
                // Kill(false) stops the old run where it is instead of jumping it to its end, so
                // the completion callback inserted into it is not invoked.
                seq?.Kill(false);
                seq = null;
            }

            // With immediately set, no sequence is made and each effect's Play receives null.
            if (!immediately)
            {
                seq = DOTween.Sequence();
                // SetUpdate(true) runs the sequence on unscaled time, so it still plays while
                // Time.timeScale is 0, as in a paused menu.
                seq.SetUpdate(true);

                m_StateSequences[anim] = seq;
            }

            var effects = isApply ? anim.m_Apply : anim.m_Remove;

            float duration = 0;
            foreach (var effect in effects)
            {
                effect.Play(seq, this);
                // The completion time is the longest effect, not the sum: effects of 0.2 and 0.5
                // seconds put the callback at 0.5.
                duration = Mathf.Max(duration, effect.Duration);
            }

            if (immediately)
            {
                onComplete?.Invoke();
            }
            else
            {
                // Inserting a callback at a fixed time also stretches the sequence to at least
                // that length, so it fires at 0.5 even if the effects added shorter tweens.
                seq.InsertCallback(duration, () => onComplete?.Invoke());
            }
            
        }

        private void PlayActionAnim(ActionData anim, bool immediately, System.Action onComplete)
        {
            if (m_ActionSequences.TryGetValue(anim, out var seq))
            {
                seq.Kill(false);
                seq = null;
            }

            if (!immediately)
            {
                seq = DOTween.Sequence();
                seq.SetUpdate(true);

                m_ActionSequences[anim] = seq;
            }

            float duration = 0;
            foreach (var effect in anim.m_Anim)
            {
                effect.Play(seq, this);
                duration = Mathf.Max(duration, effect.Duration);
            }

            if (immediately)
            {
                onComplete?.Invoke();
            }
            else
            {
                seq.InsertCallback(duration, () => onComplete?.Invoke());
            }
        }

        /// <summary>
        /// Returns 0 for an empty list; durations are never summed.
        /// </summary>
        private float GetDuration(IEnumerable<UIAnimEffect> effects)
        {
            float duration = 0;

            foreach (var effect in effects)
            {
                duration = Mathf.Max(duration, effect.Duration);
            }

            return duration;
        }
    }
}
