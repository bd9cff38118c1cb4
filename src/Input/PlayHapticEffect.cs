/*
 * Plays a configured haptics effect through the registered haptics manager, either at one
 * lifecycle point picked in the inspector or only when Play is called directly. Each lifecycle
 * override calls its base first and then plays only if m_StartAction names that point.
 */
using Scaffold.Haptics;
using UnityEngine;

namespace Scaffold.Input
{
    [AddComponentMenu("Scaffold/Haptics/Play Haptics Effect")]
    public class PlayHapticEffect : LifecycleBehaviour
    {
        private enum BeginActions
        {
            Nothing,
            /// <summary>
            /// This value is matched in OnActivated, not by a Unity OnEnable message.
            /// </summary>
            OnEnable,
            Start,
            OnDisable,
            OnDestroy
        }

        [SerializeField]
        private BeginActions m_StartAction = BeginActions.OnEnable;

        /// <summary>
        /// The effect to play.
        /// </summary>
        public HapticsEffect Effect
        {
            get { return m_Effect; }
        }

        [SerializeField]
        private HapticsEffect m_Effect;

        protected override void OnStart()
        {
            base.OnStart();

            if (m_StartAction == BeginActions.Start)
            {
                Play();
            }
        }

        protected override void OnActivated()
        {
            base.OnActivated();

            if (m_StartAction == BeginActions.OnEnable)
            {
                Play();
            }
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();

            if (m_StartAction == BeginActions.OnDisable)
            {
                Play();
            }
        }

        protected override void OnDestroyed()
        {
            base.OnDestroyed();

            if (m_StartAction == BeginActions.OnDestroy)
            {
                Play();
            }
        }

        /// <summary>
        /// Plays the haptic effect.
        /// </summary>
        public bool Play()
        {
            // Returns false when there is no effect, when no manager is registered, or when the
            // manager refuses because haptics are disabled.
            if (m_Effect == null)
            {
                return false;
            }

            IHapticsManager hapticsManager = Services.Get<IHapticsManager>();
            return hapticsManager?.Play(m_Effect) ?? false;
        }
    }
}
