/*
 * Plays music tracks through a pool of AudioSource components and a state machine of Stopped,
 * Playing, Stopping and Switching. Play and Stop only record a request. Once per frame, Update
 * takes the latest request, decides the new state and starts mixer fades, then advances the state.
 * Stopping and Switching wait until the music mixer's fader reaches -80 dB before stopping the
 * music or starting the next track, and each transition raises its matching events. The track
 * configures the voices when it starts and updates them every frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

namespace Scaffold.Audio
{
    internal class MusicManager : MonoBehaviour, IMusicManager
    {
        [SerializeField, Min(0)] private float m_FadeInDuration = 0f;
        [SerializeField, Min(0)] private float m_FadeOutDuration = 1f;

        /// <summary>
        /// Pool of sources reused across tracks. It grows to the largest voice count seen and is
        /// never shrunk, so a later track with fewer voices leaves the extra sources stopped with
        /// no clip.
        /// </summary>
        private readonly List<AudioSource> m_Voices = new List<AudioSource>(2);

        private ServiceRef<IAudioManager> m_AudioManager;

        /// <summary>
        /// Holds only the latest request. Several Play or Stop calls in one frame overwrite each
        /// other, and only the last is acted on.
        /// </summary>
        private Request m_Request;

        private States m_State = States.Stopped;

        /// <summary>
        /// Time.time when the current track started, or negative infinity while no track is
        /// playing.
        /// </summary>
        private float m_StartedAt = float.NegativeInfinity;

        private MusicTrack m_CurrentTrack;

        /// <summary>
        /// Set only while switching and cleared whenever a track starts.
        /// </summary>
        private MusicTrack m_NextTrack;

        private void Awake()
        {
            Services.Register<IMusicManager>(this);
        }

        private void OnDestroy()
        {
            Services.Unregister<IMusicManager>(this);
        }

        private void Update()
        {
            // When the app is unfocused and not allowed to run in the background, requests wait
            // and no state advances.
            if (!Application.isFocused && !Application.runInBackground)
            {
                return;
            }

            // Decide; the request is taken before processing, so a Play or Stop made by an event
            // handler during it is kept for the next frame.
            var request = m_Request;
            m_Request = null;
            ProcessRequest(request);

            // -80 dB is also the value Mixer reads back when a parameter is unavailable. With no
            // audio manager or music mixer, the lifted comparison yields false.
            var isFaded = m_AudioManager.Ref?.MusicMixer?.FadeDb <= -80f;

            // Act
            switch (m_State)
            {
                case States.Playing: TickPlaying(); break;
                case States.Stopping: TickStopping(isFaded); break;
                case States.Switching: TickSwitching(isFaded); break;
            }

            // Called every frame, even after a stop, with a flag telling the track whether music
            // is active.
            m_CurrentTrack.Ref()?.UpdateVoices(m_Voices, m_State != States.Stopped);
        }

        public bool IsPlaying => m_State != States.Stopped;

        public bool IsStopping => m_State == States.Stopping;

        public bool IsSwitching => m_State == States.Switching;

        public bool IsStopped => m_State == States.Stopped;

        public MusicTrack Current => m_CurrentTrack;

        public MusicTrack Next => m_NextTrack;

        public IEnumerable<int> AllVoiceIds
        {
            get
            {
                // Yields 0 to NumVoices - 1 for the current track, such as 0 and 1 for a two-voice
                // track; these IDs index the shared voice pool.
                if (m_CurrentTrack == null)
                {
                    yield break;
                }

                var numVoices = m_CurrentTrack.NumVoices;
                for (var voiceId = 0; voiceId < numVoices; ++voiceId)
                {
                    yield return voiceId;
                }
            }
        }

        public bool Play(MusicTrack track, float? fadeOut = null)
        {
            // A null track is treated as a stop request with the default fade-out.
            if (track == null)
            {
                Stop();
                return true;
            }

            // The fade-out duration is captured here, while the fade-in uses m_FadeInDuration when
            // the request is processed.
            m_Request = new Request()
            {
                Track = track,
                FadeOutDuration = fadeOut ?? m_FadeOutDuration
            };

            return true;
        }

        public bool Stop(float? fadeOut = null)
        {
            m_Request = new Request()
            {
                Track = null,
                FadeOutDuration = fadeOut ?? m_FadeOutDuration
            };

            return true;
        }

        public bool TryGetVoiceDetails(int voiceId, out MusicTrack track, out VoiceInfo info)
        {
            // Bounds come from the pool size rather than the current track's voice count.
            if (voiceId < 0 || voiceId >= m_Voices.Count)
            {
                track = null;
                info = new VoiceInfo();
                return false;
            }

            track = m_CurrentTrack;
            info = new VoiceInfo()
            {
                Id = voiceId,
                Source = m_Voices[voiceId],
                StartedAt = m_StartedAt,
            };
            return true;
        }

        public event IMusicManager.PlayingDelegate Playing;
        public event IMusicManager.StoppingDelegate Stopping;
        public event IMusicManager.StoppedDelegate Stopped;
        public event IMusicManager.TrackStartedDelegate TrackStarted;
        public event IMusicManager.TrackStoppedDelegate TrackStopped;
        public event IMusicManager.TrackChangingDelegate TrackChanging;
        public event IMusicManager.TrackEndedDelegate TrackEnded;

        private void ProcessRequest(Request request)
        {
            if (request == null)
            {
                return;
            }

            // A stop while already stopped or stopping is ignored, so a fade already running is
            // not restarted.
            if (request.Track == null)
            {
                switch (m_State)
                {
                    case States.Stopped:
                    case States.Stopping:
                        break;

                    default:
                        // Both Playing and Switching move to Stopping. A pending next track stays
                        // set until the fade completes and TickStopping clears it.
                        m_State = States.Stopping;
                        m_AudioManager.Ref?.MusicMixer?.SetFade(0, request.FadeOutDuration);
                        RaiseStopping(m_CurrentTrack);
                        break;
                }
            }
            else if (m_State == States.Stopped)
            {
                // From Stopped the track starts immediately with no fade-out wait, and then the
                // fader rises over m_FadeInDuration.
                StartTrack(request.Track);
                m_State = States.Playing;
                m_AudioManager.Ref?.MusicMixer?.SetFade(1, m_FadeInDuration);
                RaisePlaying(m_CurrentTrack);
                RaiseTrackStarted(m_CurrentTrack);
            }
            else if (m_CurrentTrack != request.Track)
            {
                // Reached from Playing, Stopping or Switching with a different track. The fader
                // fades out from its current level, and a second switch request simply replaces
                // the queued track.
                m_State = States.Switching;
                m_NextTrack = request.Track;
                m_AudioManager.Ref?.MusicMixer?.SetFade(0, request.FadeOutDuration);
                RaiseTrackChanging(m_CurrentTrack, m_NextTrack);
            }
            else
            {
                // The requested track is already current, so a pending stop or switch is cancelled
                // and the fader returns to full without restarting the track.
                m_State = States.Playing;
                m_NextTrack = null;
                m_AudioManager.Ref?.MusicMixer?.SetFade(1, m_FadeInDuration);
            }
        }

        private void TickPlaying()
        {
            // The track counts as ended only when no voice is playing. With an empty pool, the
            // loop finds nothing playing and the track ends on the first tick.
            foreach (var voice in m_Voices)
            {
                if (voice.Ref()?.isPlaying ?? false)
                {
                    return;
                }
            }

            RaiseTrackEnded(m_CurrentTrack);

            if (m_NextTrack != null)
            {
                StartTrack(m_NextTrack);
                m_AudioManager.Ref?.MusicMixer?.SetFade(1, m_FadeInDuration);
                RaiseTrackStarted(m_CurrentTrack);
            }
            else if (m_CurrentTrack.IsLooped)
            {
                StartTrack(m_CurrentTrack);
                RaiseTrackStarted(m_CurrentTrack);
            }
            else
            {
                // Unlike TickStopping, this path keeps the finished track as Current after it ends
                // naturally.
                StopTrack();
                m_State = States.Stopped;
                RaiseStopped(m_CurrentTrack);
            }
        }

        private void TickStopping(bool isFaded)
        {
            // Waits frame by frame until the fade-out reaches the threshold. The track is copied
            // first because the events report it after Current is cleared.
            if (isFaded)
            {
                var current = m_CurrentTrack;
                StopTrack();
                m_CurrentTrack = null;
                m_NextTrack = null;
                m_State = States.Stopped;
                RaiseTrackStopped(current);
                RaiseStopped(current);
            }
        }

        private void TickSwitching(bool isFaded)
        {
            if (isFaded)
            {
                // StartTrack makes the queued track current, so TrackStarted receives the new
                // track.
                StartTrack(m_NextTrack);
                m_State = States.Playing;
                m_AudioManager.Ref?.MusicMixer?.SetFade(1, m_FadeInDuration);
                RaiseTrackStarted(m_CurrentTrack);
            }
        }

        private void StartTrack(MusicTrack track)
        {
            m_CurrentTrack = track;
            m_NextTrack = null;

            // The previous voices are stopped after Current changes. This resets m_StartedAt,
            // which is set again below.
            StopTrack();
            if (track != null)
            {
                var numVoices = track.NumVoices;
                // The cast is what supplies the output group. If the music mixer is not a Mixer
                // component, new sources get no group.
                var mixer = m_AudioManager.Ref?.MusicMixer as Mixer;
                while (m_Voices.Count < numVoices)
                {
                    var voice = gameObject.AddComponent<AudioSource>();
                    voice.playOnAwake = false;
                    // ignoreListenerPause keeps music audible while AudioListener.pause is set.
                    voice.ignoreListenerPause = true;
                    voice.outputAudioMixerGroup = mixer.Ref()?.MixerGroup;
                    m_Voices.Add(voice);
                }

                track.InitVoices(m_Voices);
            }

            m_StartedAt = Time.time;
        }

        private void StopTrack()
        {
            foreach (var voice in m_Voices)
            {
                if (voice != null)
                {
                    voice.Stop();
                    // Each source is stopped and emptied so a reused source carries nothing over
                    // from the previous track.
                    voice.clip = null;
                }
            }

            m_StartedAt = float.NegativeInfinity;
        }

        private void RaisePlaying(MusicTrack track)
        {
            Playing?.Invoke(track);
        }

        private void RaiseStopping(MusicTrack track)
        {
            Stopping?.Invoke(track);
        }

        private void RaiseStopped(MusicTrack track)
        {
            Stopped?.Invoke(track);
        }

        private void RaiseTrackStarted(MusicTrack track)
        {
            TrackStarted?.Invoke(track);
        }

        private void RaiseTrackStopped(MusicTrack track)
        {
            TrackStopped?.Invoke(track);
        }

        private void RaiseTrackChanging(MusicTrack oldTrack, MusicTrack newTrack)
        {
            TrackChanging?.Invoke(oldTrack, newTrack);
        }

        private void RaiseTrackEnded(MusicTrack track)
        {
            TrackEnded?.Invoke(track);
        }

        /// <summary>
        /// A pending Play or Stop; a null Track means stop.
        /// </summary>
        private class Request
        {
            public MusicTrack Track { get; set; }
            public float FadeOutDuration { get; set; }
        }

        /// <summary>
        /// Stopping and Switching are both fade-out phases, and they differ only in whether a track
        /// follows.
        /// </summary>
        private enum States
        {
            Stopped,
            Playing,
            Stopping,
            Switching,
        }
    }
}
