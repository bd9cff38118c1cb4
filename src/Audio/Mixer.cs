/*
 * Wraps one Unity AudioMixer group and two exposed float parameters, a volume and a fader. Each is
 * presented both in decibels and as a linear value converted by AudioHelper. The fader can be set
 * at once or eased over time with a DOTween tween, and only one fade tween is kept alive at a
 * time. Reads fall back to -80 dB when the mixer or parameter name is missing or the parameter
 * cannot be read.
 */
using DG.Tweening;
using DG.Tweening.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Scaffold.Audio
{
    internal class Mixer : MonoBehaviour, IMixer
    {
        [SerializeField] private AudioMixer m_Mixer;
        [SerializeField] private AudioMixerGroup m_MixerGroup;
        /// <summary>
        /// These are names of exposed mixer parameters. Blank names make reads return -80 dB and
        /// writes do nothing.
        /// </summary>
        [SerializeField] private string m_VolumeName;
        [SerializeField] private string m_FaderName;

        private Tween m_FadeTween;

        public AudioMixerGroup MixerGroup => m_MixerGroup;

        public float Volume
        {
            get => AudioHelper.DbToLinear(VolumeDb);
            set => VolumeDb = AudioHelper.LinearToDb(value);
        }

        public float VolumeDb
        {
            get => GetFloat(m_VolumeName, -80f);
            set => SetFloat(m_VolumeName, value);
        }

        public float Fade
        {
            get => AudioHelper.DbToLinear(FadeDb);
            set => FadeDb = AudioHelper.LinearToDb(value);
        }

        public float FadeDb
        {
            get => GetFloat(m_FaderName, -80f);
            set => SetFloat(m_FaderName, value);
        }

        public void SetVolume(float value)
        {
            Volume = value;
        }

        public void SetFade(float value, float? duration = null)
        {
            if (duration != null)
            {
                // The tween reads the current Fade when it starts. A fade from 1 to 0 over 2
                // seconds therefore begins at whatever level an interrupted earlier fade left.
                StartTween(value, duration.Value, ref m_FadeTween, () => Fade, v => Fade = v);
            }
            else
            {
                // The running tween is killed first so it cannot overwrite the value set on the
                // next line.
                StopTween(ref m_FadeTween);
                Fade = value;
            }
        }

        // Internal methods
        private void StartTween(float value, float duration, ref Tween tween, DOGetter<float> getter, DOSetter<float> setter)
        {
            // Any earlier tween in the same slot is killed so two fades never fight over the
            // parameter.
            tween?.Kill();
            // SetUpdate(true) makes the tween ignore Time.timeScale, so fades still finish while
            // the game is paused.
            tween = DOTween
                .To(getter, setter, value, duration)
                .SetEase(Ease.InOutSine)
                .SetUpdate(true);
        }

        private void StopTween(ref Tween tween)
        {
            tween?.Kill();
            tween = null;
        }

        private void SetFloat(string varName, float value)
        {
            if (m_Mixer != null && !string.IsNullOrWhiteSpace(varName))
            {
                m_Mixer.SetFloat(varName, value);
            }
        }

        private float GetFloat(string varName, float defaultValue)
        {
            // Returns the default when the mixer is unassigned, the name is blank, or GetFloat
            // reports the parameter as not found.
            return (m_Mixer != null && !string.IsNullOrWhiteSpace(varName) && m_Mixer.GetFloat(varName, out float value)) ? value : defaultValue;
        }

        private IEnumerable<string> GetFloatNames_Editor()
        {
            yield break;
        }
    }
}
