// Stand-in for the Unity engine, not the engine: AudioSettings' dsp clock and the AudioListener.
namespace UnityEngine
{
    public static class AudioSettings
    {
        /// <summary>
        /// The audio clock in seconds: it runs with real time, whatever the time scale.
        /// </summary>
        public static double dspTime => Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Marks the ears of the scene: a component with no members src uses.
    /// </summary>
    public sealed class AudioListener : Behaviour
    {
    }
}
