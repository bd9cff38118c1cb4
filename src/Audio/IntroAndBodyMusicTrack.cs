/*
 * Plays a music track in two voices: an intro clip that plays once, then a body clip that loops
 * when m_Loop is set. Both start on the DSP clock, so the body begins exactly at the end of the
 * intro.
 */
using System.Collections.Generic;
using System.Linq;

using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

namespace Scaffold.Audio
{
    [CreateAssetMenu(menuName = "Scaffold/Audio/Music Track: Intro + Body")]
    public class IntroAndBodyMusicTrack : MusicTrack
    {
        [SerializeField]
        private AudioClip m_IntroClip;
        [FormerlySerializedAs("m_Clip")]
        [SerializeField]
        private AudioClip m_BodyClip;
        [Range(0, 2)]
        [SerializeField]
        private float m_Volume = 1f;
        [Tooltip(".")]
        [SerializeField]
        private bool m_Loop = true;

        public override int NumVoices { get { return 2; } }
        public override float Volume { get { return m_Volume; } }
        public override bool IsLooped { get { return m_Loop; } }
        public AudioClip IntroClip { get { return m_IntroClip; } }
        public AudioClip BodyClip { get { return m_BodyClip; } }

        public override IEnumerable<AudioClip> GetClips()
        {
            yield return m_IntroClip;
            yield return m_BodyClip;
        }

        internal override void InitVoices(List<AudioSource> sources)
        {
            if (sources is null) return;
            // Both voices are needed. With fewer than two sources, nothing is set up or played.
            if (sources.Count < NumVoices) return;

            AudioSource introSource = sources[0];
            AudioSource bodySource = sources[1];

            if (introSource != null)
            {
                introSource.clip = m_IntroClip;
                introSource.volume = Volume;
                introSource.loop = false;
            }
            if (bodySource != null)
            {
                bodySource.clip = m_BodyClip;
                bodySource.volume = Volume;
                bodySource.loop = m_Loop;
            }

            if (introSource != null && bodySource != null)
            {
                // Use dspTime since we control it!
                double introDuration = m_IntroClip != null ? (double)m_IntroClip.samples / m_IntroClip.frequency : 0;
                // A 0.2 s lead gives the audio thread time to queue both clips before the start
                // time.
                double startTime = AudioSettings.dspTime + 0.2;
                // For example, with dspTime 100 and a 10 s intro, the intro starts at 100.2 and
                // the body at 110.2.
                double switchTime = startTime + introDuration;
                introSource.PlayScheduled(startTime);
                bodySource.PlayScheduled(switchTime);
            }
            else if (introSource != null)
            {
                introSource.Play();
            }
            else if (bodySource != null)
            {
                bodySource.Play();
            }
        }

        internal override void UpdateVoices(List<AudioSource> sources, bool shouldBePlaying)
        {

        }
    }
}
