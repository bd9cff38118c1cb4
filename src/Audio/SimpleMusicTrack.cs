/*
 * Music track that plays one clip on the first source at the track volume. It loops when m_Loop is
 * set, and starts at once rather than on a schedule.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Scaffold.Audio
{
    [CreateAssetMenu(menuName = "Scaffold/Audio/Music Track: Simple")]
    public class SimpleMusicTrack : MusicTrack
    {
        [SerializeField]
        private AudioClip m_Clip;
        [Range(0, 2)]
        [SerializeField]
        private float m_Volume = 1f;
        [Tooltip(".")]
        [SerializeField]
        private bool m_Loop = true;

        public override int NumVoices { get { return 1; } }
        public override float Volume { get { return m_Volume; } }
        public override bool IsLooped { get { return m_Loop; } }
        public AudioClip Clip { get { return m_Clip; } }

        public override IEnumerable<AudioClip> GetClips()
        {
            yield return m_Clip;
        }

        internal override void InitVoices(List<AudioSource> sources)
        {
            if (sources is null) return;
            // Needs at least one source. With none, nothing plays.
            if (sources.Count < NumVoices) return;

            AudioSource source = sources[0];
            // A null first source also leaves the track silent.
            if (source == null) return;

            source.clip = m_Clip;
            source.volume = Volume;
            source.loop = m_Loop;
            // Starts immediately, with none of the DSP scheduling used by the two-voice track.
            source.Play();
        }

        internal override void UpdateVoices(List<AudioSource> sources, bool shouldBePlaying)
        {

        }
    }
}
