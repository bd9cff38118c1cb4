/*
 * Keeps at most one ambient sound effect playing through the shared sfx manager and tracks it by a
 * single voice ID. Starting a new ambient effect fades out the previous one first. A voice ID
 * counts as valid only while it is positive, and -1 means nothing is playing. The service is
 * registered in Awake and unregistered in OnDestroy, so it exists only as long as this component
 * does.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Scaffold.Audio
{
    internal class AmbientSfxManager : MonoBehaviour, IAmbientSfxManager
    {
        [SerializeField] private float m_FadeOutDuration = 1f;

        private ServiceRef<IAudioManager> m_AudioManager;

        private SoundEffect m_Effect;

        /// <summary>
        /// -1 when no ambient voice is held; any positive value is the ID the sfx manager handed
        /// back.
        /// </summary>
        private int m_VoiceID = -1;

        private void Awake()
        {
            Services.Register<IAmbientSfxManager>(this);
        }

        private void OnDestroy()
        {
            Services.Unregister<IAmbientSfxManager>(this);
        }

        public bool IsPlaying => SfxManager?.IsPlaying(m_VoiceID) ?? false;

        public SoundEffect Current => m_Effect;

        public int NumVoices => (m_VoiceID > 0) ? 1 : 0;

        public IEnumerable<int> AllVoiceIds
        {
            get
            {
                if (m_VoiceID > 0)
                {
                    yield return m_VoiceID;
                }
            }
        }

        public bool Play(SoundEffect effect)
        {
            // Only ambient effects are accepted. A null result from Ref() also fails this check,
            // so a missing effect returns false and leaves the current voice alone.
            if (effect.Ref()?.EffectType != SoundEffect.EffectTypes.Ambient)
            {
                return false;
            }

            // The old voice fades over the configured duration while the new one starts at once,
            // so the two can overlap briefly.
            Stop(m_FadeOutDuration);
            m_VoiceID = SfxManager?.Play(effect) ?? -1;

            // A failed play or a missing sfx manager leaves the ID at -1 or below, and Current
            // stays cleared from the Stop above.
            if (m_VoiceID <= 0)
            {
                return false;
            }

            m_Effect = effect;
            return true;
        }

        public bool Stop(float fadeOutDuration = 0f)
        {
            if (m_VoiceID <= 0)
            {
                return false;
            }

            // State is cleared whether or not the sfx manager accepted the stop. The result is
            // null when no manager is found, which gives false.
            var result = SfxManager?.Stop(m_VoiceID, 0f, fadeOutDuration);
            m_Effect = null;
            m_VoiceID = -1;
            return result.GetValueOrDefault();
        }

        public bool TryGetVoiceDetails(out SoundEffect effect, out VoiceInfo info)
        {
            effect = null;
            // Defaults are assigned first because out parameters must be set even when no sfx
            // manager exists.
            info = new VoiceInfo();
            return SfxManager?.TryGetVoiceDetails(m_VoiceID, out effect, out info) ?? false;
        }

        // Internals
        private ISfxManager SfxManager => m_AudioManager.Ref?.Sfx;
        private IMixer Mixer => m_AudioManager.Ref?.AmbientMixer;
    }
}
