using UnityEngine;

namespace Scaffold.Haptics
{
    /// <summary>
    /// A rumble preset asset played through the haptics manager service.
    /// </summary>
    [CreateAssetMenu(menuName = "Scaffold/Haptics/Haptics Effect")]
    public class HapticsEffect : ScriptableObject
    {
        #region Inspector

        /// <summary>
        /// Motor speeds run from 0 to 1; Range limits only the inspector, not the setters.
        /// </summary>
        [SerializeField, Range(0, 1)] private float m_LowFrequency;
        [SerializeField, Range(0, 1)] private float m_HighFrequency;
        /// <summary>
        /// Length in seconds, from 0 to 5 in the inspector.
        /// </summary>
        [SerializeField, Range(0, 5)] private float m_Duration;

        #endregion // Inspector

        /// <summary>
        /// Gets/Sets the low-frequency rumble.
        /// </summary>
        public float LowFrequency
        {
            get { return m_LowFrequency; }
            set { m_LowFrequency = value; }
        }

        /// <summary>
        /// Gets/Sets the high-frequency rumble.
        /// </summary>
        public float HighFrequency
        {
            get { return m_HighFrequency; }
            set { m_HighFrequency = value; }
        }

        /// <summary>
        /// Gets/Sets the duration of the haptics effect.
        /// </summary>
        public float Duration
        {
            get { return m_Duration; }
            set { m_Duration = value; }
        }

        /// <summary>
        /// Plays the haptics effect.
        /// </summary>
        public void Play()
        {
            // Does nothing when no haptics manager service is registered.
            IHapticsManager hapticsManager = Services.Get<IHapticsManager>(false);
            hapticsManager?.Play(this);
        }
    }
}
