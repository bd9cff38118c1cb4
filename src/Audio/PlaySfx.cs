/*
 * Plays one sound effect through the sfx manager service at a configurable lifecycle moment and
 * stops it when the object is disabled or destroyed. The effect can stay where it started or
 * follow this object, and the delay and fade times are passed through to the manager. The voice ID
 * returned by the manager is kept so that a later Stop, or a repeated Play, targets the same
 * voice.
 */
using UnityEngine;

namespace Scaffold.Audio
{
    [AddComponentMenu("Scaffold/Audio/Play Sfx")]
    public class PlaySfx : LifecycleBehaviour
    {
        [SerializeField] private SoundEffect m_Effect;
        [SerializeField] private BeginActions m_StartAction = BeginActions.OnEnable;
        [SerializeField] private EndActions m_DisableAction = EndActions.Stop;
        [SerializeField] private LocationActions m_Location = LocationActions.Static;
        [SerializeField, Min(0)] private float m_StartDelay;
        [SerializeField, Min(0)] private float m_FadeInDuration;
        [SerializeField, Min(0)] private float m_StopDelay;
        [SerializeField, Min(0)] private float m_FadeOutDuration;

        /// <summary>
        /// 0 means no voice is held.
        /// </summary>
        private int m_VoiceId;

        protected override void OnStart()
        {
            base.OnStart();

            if (m_StartAction == BeginActions.Start)
            {
                Play();
            }
        }

        protected override void OnActivated()
        {
            base.OnActivated();

            if (m_StartAction == BeginActions.OnEnable)
            {
                Play();
            }
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();

            // When play is bound to disabling, that event starts the effect instead of stopping
            // it, so the stop action is skipped.
            if (m_StartAction == BeginActions.OnDisable)
            {
                Play();
            }
            else if (m_DisableAction == EndActions.Stop)
            {
                Stop();
            }
        }

        protected override void OnDestroyed()
        {
            base.OnDestroyed();

            // Same rule as on disable: a play bound to destruction replaces the stop.
            if (m_StartAction == BeginActions.OnDestroy)
            {
                Play();
            }
            else if (m_DisableAction == EndActions.Stop)
            {
                Stop();
            }
        }

        public SoundEffect Effect => m_Effect;

        public bool Play()
        {
            if (m_Effect == null)
            {
                return false;
            }

            // A voice already held is stopped with the configured fade before the new one starts,
            // so one component never owns two voices.
            if (m_VoiceId > 0)
            {
                Stop();
            }

            var sfxMgr = Services.Get<ISfxManager>();
            // Follow passes this object as the target, and Static passes null.
            var followTarget = (m_Location == LocationActions.Follow) ? gameObject : null;

            // A missing sfx manager gives 0, which Play reports as failure.
            m_VoiceId = (sfxMgr?.Play(m_Effect, followTarget, m_StartDelay, m_FadeInDuration)).GetValueOrDefault(0);
            return m_VoiceId > 0;
        }

        public bool Stop()
        {
            return Stop(m_FadeOutDuration);
        }

        public bool Stop(float fadeOutDuration)
        {
            if (m_VoiceId == 0)
            {
                return false;
            }

            var sfxMgr = Services.Get<ISfxManager>();
            // The stop delay is always the serialized value; only the fade can be overridden.
            var result = sfxMgr?.Stop(m_VoiceId, m_StopDelay, fadeOutDuration);
            // The ID is cleared even if the manager is missing or the stop fails, so the component
            // forgets the voice either way.
            m_VoiceId = 0;
            return result.GetValueOrDefault();
        }

        /// <summary>
        /// OnDisable and OnDestroy make the effect fire as the object goes away.
        /// </summary>
        private enum BeginActions
        {
            Nothing,
            OnEnable,
            Start,
            OnDisable,
            OnDestroy,
        }

        private enum EndActions
        {
            Nothing,
            Stop,
        }

        private enum LocationActions
        {
            Static,
            Follow,
        }
    }
}
