/*
 * Snapshot of a tracked voice. Clip reads the source's current clip, or null once the source is
 * gone.
 */
using UnityEngine;

namespace Scaffold.Audio
{
    public struct VoiceInfo
    {
        public int Id { get; set; }
        public float StartedAt { get; set; }
        public AudioSource Source { get; set; }
        public AudioClip Clip { get { return Source.Ref()?.clip; } }
    }
}
