/*
 * Base for music track assets. A subclass says how many AudioSources it needs and sets them up in
 * InitVoices. Play hands the track to the audio manager's music player and does nothing if either
 * one is absent.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Scaffold.Audio
{
    public abstract class MusicTrack : ScriptableObject
    {
        public abstract int NumVoices { get; }
        public abstract float Volume { get; }
        public abstract bool IsLooped { get; }

        public abstract IEnumerable<AudioClip> GetClips();

        internal abstract void InitVoices(List<AudioSource> sources);
        internal abstract void UpdateVoices(List<AudioSource> sources, bool shouldBePlaying);

        public void Play(float? fadeOut = null)
        {
            Services.Get<IAudioManager>()?.Music?.Play(this, fadeOut);
        }
    }
}
