// Stand-in for the Unity engine, not the engine: AudioClip, a silent clip of a given length.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private AudioClip()
        {
        }

        public int samples { get; private set; }

        public int frequency { get; private set; }

        /// <summary>
        /// The length in seconds.
        /// </summary>
        public float length => frequency > 0 ? samples / (float)frequency : 0f;

        /// <summary>
        /// Makes a silent clip of lengthSamples samples at frequency samples a second.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }
}
