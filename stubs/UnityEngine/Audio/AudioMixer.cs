// Stand-in for the Unity engine, not the engine: AudioMixer and AudioMixerGroup, assets holding
// the mixer's exposed float parameters (nothing is mixed).
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : ScriptableObject
    {
        /// <summary>
        /// The exposed parameters by name with their values, as the asset declares them.
        /// </summary>
        [SerializeField]
        private Dictionary<string, float> m_ExposedParameters = new Dictionary<string, float>();

        /// <summary>
        /// Sets an exposed parameter; false when the mixer exposes none of that name.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            if (!m_ExposedParameters.ContainsKey(name))
            {
                return false;
            }
            m_ExposedParameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => m_ExposedParameters.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : ScriptableObject
    {
    }
}
