// Stand-in for the Unity engine, not the engine: AudioSource, a voice that plays a clip on the dsp
// clock as frames pass (nothing is heard).
using System;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private bool m_IsPlaying;
        private double m_StartAt;
        private double m_LastDsp;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public bool loop { get; set; }

        public bool playOnAwake { get; set; } = true;

        public bool ignoreListenerPause { get; set; }

        public bool spatialize { get; set; }

        public float spatialBlend { get; set; }

        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

        /// <summary>
        /// The playback position in the clip, in seconds.
        /// </summary>
        public float time { get; private set; }

        /// <summary>
        /// True from Play (a scheduled start included) until Stop or a non-looping clip's end.
        /// </summary>
        public bool isPlaying => m_IsPlaying;

        public void Play() => PlayScheduled(AudioSettings.dspTime);

        public void PlayDelayed(float delay) => PlayScheduled(AudioSettings.dspTime + delay);

        /// <summary>
        /// Starts the clip from its beginning when the dsp clock reaches the given time.
        /// </summary>
        public void PlayScheduled(double time)
        {
            if (clip == null)
            {
                Debug.LogWarning("Can not play a disabled audio source or one without a clip", this);
                return;
            }
            m_IsPlaying = true;
            m_StartAt = time;
            m_LastDsp = AudioSettings.dspTime;
            this.time = 0f;
        }

        public void Stop()
        {
            m_IsPlaying = false;
            time = 0f;
        }

        private void OnEnable()
        {
            if (playOnAwake && clip != null)
            {
                Play();
            }
        }

        private void OnDisable() => Stop();

        /// <summary>
        /// Advances the position by the dsp time passed since the start (at the pitch's rate); a
        /// non-looping clip stops at its end, a looping one wraps.
        /// </summary>
        private void Update()
        {
            double now = AudioSettings.dspTime;
            if (!m_IsPlaying || now <= m_StartAt)
            {
                return;
            }
            time += (float)((now - Math.Max(m_StartAt, m_LastDsp)) * pitch);
            m_LastDsp = now;
            if (clip == null || time >= clip.length)
            {
                if (loop && clip != null && clip.length > 0f)
                {
                    time %= clip.length;
                }
                else
                {
                    Stop();
                }
            }
        }
    }
}
