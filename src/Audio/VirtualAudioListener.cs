/*
 * Marks an object as a candidate audio listener with a priority. It registers with the audio
 * listener manager service while enabled and unregisters when disabled. If no manager is found on
 * enable, the component stays unregistered.
 */
using UnityEngine;

namespace Scaffold.Audio
{
    public sealed class VirtualAudioListener : MonoBehaviour
    {
        [Tooltip("Higher priorities take precedence when multiple Virtual Audio Listeners are active.")]
        [SerializeField] private int m_Priority = 0;

        private ServiceRef<IAudioListenerManager> m_AudioListenerManager;

        private void OnEnable()
        {
            m_AudioListenerManager.Ref?.Register(this);
        }

        private void OnDisable()
        {
            m_AudioListenerManager.Ref?.Unregister(this);
        }

        public int Priority => m_Priority;
    }
}
