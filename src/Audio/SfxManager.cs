/*
 * Plays sound effects on a pool of AudioSources, which are created on demand as children of this
 * object up to m_MaxSources. Play picks a clip from the effect, sets up a pooled source, routes it
 * to a mixer by effect type and returns a voice ID. A return of 0 means nothing played. Voices are
 * tracked by ID. LateUpdate makes targeted voices follow their targets. A watchdog coroutine later
 * finds voices whose source has stopped, removes them and returns their sources to the pool. Stop,
 * volume and query methods work on the tracked voices only.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;

namespace Scaffold.Audio
{
    internal class SfxManager : MonoBehaviour, ISfxManager
    {
        /// <summary>
        /// Every source ever created, up to m_MaxSources. They are never destroyed here.
        /// </summary>
        private readonly HashSet<AudioSource> m_AllSources = new HashSet<AudioSource>();
        /// <summary>
        /// Sources handed back by RecycleSource. They are reused before any new one is made.
        /// </summary>
        private readonly Queue<AudioSource> m_AvailableSources = new Queue<AudioSource>();
        private ServiceRef<IAudioManager> m_AudioManager;
        /// <summary>
        /// IDs start at 1 because 0 is the failure value from Play.
        /// </summary>
        private int m_NextVoiceID = 1;
        private float? m_DebugPan = null;

        private readonly Dictionary<int, Voice> m_Voices = new Dictionary<int, Voice>();

        [Min(1)]
        [SerializeField]
        private int m_MaxSources = 32;

        public int NumVoices { get { return m_Voices.Count; } }

        public IEnumerable<int> AllVoiceIds { get { return m_Voices.Keys; } }

        private void Awake()
        {
            Services.Register<ISfxManager>(this);
        }

        private void OnEnable()
        {
            // The watchdog starts on every enable and is stopped in OnDisable.
            StartCoroutine(Watchdog_Coroutine());
        }

        private void OnDisable()
        {
            StopAllCoroutines();
            // Voices stay in m_Voices after this. Once the manager is re-enabled, the watchdog
            // sees their sources stopped and recycles them.
            foreach (AudioSource source in m_AllSources)
            {
                source.Ref()?.Stop();
            }
        }

        private void OnDestroy() { Services.Unregister<ISfxManager>(this); }

        /// <summary>
        /// Keeps each voice that has a target at the target's position.
        /// </summary>
        private void LateUpdate()
        {
            foreach (Voice voice in m_Voices.Values)
            {
                if (voice.Target != null && voice.Source != null) voice.Source.transform.position = voice.Target.transform.position;
            }
        }

        public int Play(SoundEffect effect, GameObject target, float delay, float fadeInDuration)
        {
            if (effect == null) return 0;

            // Only voices whose source is still playing count. For example, with MaxVoices 2 and
            // two voices playing, the call returns 0.
            if (effect.MaxVoices > 0 && GetNumVoices(effect) >= effect.MaxVoices) return 0;

            // Pool a voice object
            AudioSource src = GetAvailableSource();
            int voiceID;
            // Playback an effect?
            if (src != null && effect.GetClip(out AudioClip clip, out float volume, out float pitch))
            {
                // Init & play
                voiceID = m_NextVoiceID++;

                // Ambient, Dialogue and UI have their own mixers. Sfx and any other value fall
                // through to the SFX mixer.
                Mixer mixer = effect.EffectType switch
                {
                    SoundEffect.EffectTypes.Ambient => m_AudioManager.Ref?.AmbientMixer,
                    SoundEffect.EffectTypes.Dialogue => m_AudioManager.Ref?.DialogueMixer,
                    SoundEffect.EffectTypes.UI => m_AudioManager.Ref?.UIMixer,
                    _ => m_AudioManager.Ref?.SfxMixer,
                } as Mixer;
                src.outputAudioMixerGroup = mixer.Ref()?.MixerGroup;
                src.clip = clip;
                // A fade-in starts from silence. The tween below raises the volume.
                src.volume = fadeInDuration > 0f ? 0f : volume;
                src.pitch = pitch;
                src.loop = effect.Loop;
                // With no target the source plays at the world origin; with one, LateUpdate keeps
                // it there.
                src.transform.position = target.Ref()?.transform.position ?? Vector3.zero;
                src.spatialize = effect.Spatial;
                // A blend of 1 is fully 3D and 0 is fully 2D.
                src.spatialBlend = effect.Spatial ? 1f : 0f;

                // Track the voice
                Voice voice = new Voice() { ID = voiceID, Source = src, Effect = effect, Target = target, Clip = clip, Volume = volume, Pitch = pitch, StartedAt = Time.time };
                m_Voices[voiceID] = voice;

                // Play the sound effect
                if (delay > 0f) src.PlayDelayed(delay);
                else src.Play();

                // Setup the fade-in
                if (fadeInDuration > 0f)
                {
                    // The tween works in the 0..1 range that GetVolume and SetVolume use, scaled
                    // by the voice's volume, so it ends at the picked volume.
                    DOTween.To(() => GetVolume(voiceID), v => SetVolume(voiceID, v), 1f, fadeInDuration)
                        .SetDelay(delay);
                }

                // The voice stays tracked until the watchdog sees that its source is no longer
                // playing.
                return voiceID;
            }

            // Also returned when the pool is exhausted, so callers get 0 rather than a queued
            // sound.
            return 0;
        }

        public bool Stop(int voiceId, float delay, float fadeOutDuration)
        {
            // Returns true even when the stop is deferred by a delay or fade.
            if (m_Voices.TryGetValue(voiceId, out Voice voice))
            {
                // Stop immediately or...
                AudioSource source = voice.Source;
                // The voice is not removed here. The watchdog reclaims it later.
                if (fadeOutDuration <= 0f && delay <= 0f) source.Ref()?.Stop();
                else
                {
                    // Fade it out after the delay / Stop when ready, unless the voice has ended and
                    // its source went back to the pool meanwhile
                    DOTween.To(() => GetVolume(voiceId), v => SetVolume(voiceId, v), 0f, fadeOutDuration)
                        .SetDelay(delay)
                        .OnComplete(() => { if (m_Voices.ContainsKey(voiceId)) source.Ref()?.Stop(); });
                }
                return true;
            }

            return false;
        }

        public bool IsPlaying(int voiceId)
        {
            // This stays true for up to about a second after the sound ends, until the watchdog
            // removes the voice.
            return m_Voices.TryGetValue(voiceId, out Voice voice) && voice.Source != null;
        }

        public void SetVolume(int voiceID, float volume)
        {
            if (m_Voices.TryGetValue(voiceID, out Voice voice) && voice.Source != null)
            {
                // The value is relative to the voice's picked volume. For example, a voice volume
                // of 0.5 and an input of 0.6 set the source to 0.3.
                voice.Source.volume = volume * voice.Volume;
            }
        }

        public float GetVolume(int voiceID)
        {
            if (!m_Voices.TryGetValue(voiceID, out Voice voice) || voice.Source == null) return 0f;
            // Guards the division below when the picked volume is 0.
            if(voice.Volume <= 0f) return 0f;
            return voice.Source.volume / voice.Volume;
        }

        public float GetPitch(int voiceID)
        {
            // Returns the pitch picked at play time, not the source's current pitch. It is 1 when
            // the voice is unknown.
            if (!m_Voices.TryGetValue(voiceID, out Voice voice) || voice.Source == null) return 1f;
            return voice.Pitch;
        }

        public IEnumerable<int> GetVoiceIds(SoundEffect effect)
        {
            // Enumerates lazily over the dictionary, so calling Play or letting the watchdog
            // remove voices during the loop invalidates the enumerator.
            foreach ((int id, Voice voice) in m_Voices)
            {
                if (voice.Effect == effect) yield return id;
            }
        }

        public bool TryGetVoiceDetails(int voiceId, out SoundEffect effect, out VoiceInfo info)
        {
            if (m_Voices.TryGetValue(voiceId, out Voice voice) && voice.Source != null)
            {
                effect = voice.Effect;
                info = new VoiceInfo() { Id = voiceId, Source = voice.Source, StartedAt = voice.StartedAt };
                return true;
            }

            effect = null;
            info = default;
            return false;
        }

        private IEnumerator Watchdog_Coroutine()
        {
            WaitForSecondsRealtime wait = new WaitForSecondsRealtime(1f);
            List<int> voiceIDs = new List<int>();
            while (true)
            {
                // Only check, if we have voice objects
                if (!m_Voices.Any())
                {
                    yield return null;
                    continue;
                }

                // Copy the keys to avoid modifying the collection as we're iterating over it.
                voiceIDs.Clear();
                voiceIDs.AddRange(m_Voices.Keys);
                // Iterate over the voice objects
                for (int i = 0; i < voiceIDs.Count; i++)
                {
                    int id = voiceIDs[i];
                    if (m_Voices.TryGetValue(id, out Voice voice))
                    {
                        AudioSource source = voice.Source;
                        // Is there a source & has it stopped?
                        if (source != null && !source.isPlaying)
                        {
                            // Stop tracking the voice
                            m_Voices.Remove(id);
                            // Return the source to the pool
                            RecycleSource(source);
                        }
                    }
                    // Yields once per voice, so a pass over n voices spans n frames. The
                    // TryGetValue above covers voices removed in between.
                    yield return null;
                }

                // Only check once every X seconds.
                yield return wait;
            }
        }

        private AudioSource GetAvailableSource()
        {
            // A pooled source that has since been destroyed compares as null, and a new one is
            // made if the cap allows.
            AudioSource source = m_AvailableSources.Any() ? m_AvailableSources.Dequeue() : null;
            if (source == null && m_AllSources.Count < m_MaxSources)
            {
                GameObject go = new GameObject();
                {
                    go.transform.SetParent(transform);
                    // The count is read before the add, so the first source is named #0.
                    go.name = $"AudioSource #{m_AllSources.Count}";
                }
                source = go.AddComponent<AudioSource>();
                {
                    source.playOnAwake = false;
                }
                m_AllSources.Add(source);
            }
            return source;
        }

        private void RecycleSource(AudioSource source)
        {
            if (source != null)
            {
                // Stopped and cleared before pooling, so a reused source starts from no clip.
                source.Stop();
                source.clip = null;
                m_AvailableSources.Enqueue(source);
            }
        }

        private int GetNumVoices(SoundEffect effect)
        {
            // Reads Source without a null check, so every tracked voice must still have one.
            return m_Voices.Values.Count(voice => voice.Source.isPlaying && voice.Effect == effect);
        }

        [Serializable]
        private struct Voice
        {
            public int ID { get; set; }
            public AudioSource Source { get; set; }
            public SoundEffect Effect { get; set; }
            public GameObject Target { get; set; }
            public AudioClip Clip { get; set; }
            public float Volume { get; set; }
            public float Pitch { get; set; }
            public float StartedAt { get; set; }
        }
    }
}
