/*
 * Lets a scene object start or stop music through the music manager service at chosen lifecycle
 * points. Start, activation, deactivation and destruction each have their own serialized action.
 * Play and Stop use the manager's default fade-out and return true even when no music manager is
 * registered.
 */
using UnityEngine;

namespace Scaffold.Audio
{
    [AddComponentMenu("Scaffold/Audio/Play Music")]
    public class PlayMusic : LifecycleBehaviour
    {
        /// <summary>
        /// A null track makes Play act as a stop, because the music manager treats a null track
        /// that way.
        /// </summary>
        [SerializeField] private MusicTrack m_Track;
        [SerializeField] private Actions m_OnStartAction;
        [SerializeField] private Actions m_OnEnabledAction;
        [SerializeField] private Actions m_OnDisabledAction;
        [SerializeField] private Actions m_OnDestroyedAction;

        protected override void OnStart()
        {
            base.OnStart();
            PerformAction(m_OnStartAction);
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            PerformAction(m_OnEnabledAction);
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            PerformAction(m_OnDisabledAction);
        }

        protected override void OnDestroyed()
        {
            base.OnDestroyed();
            PerformAction(m_OnDestroyedAction);
        }

        public MusicTrack Track => m_Track;

        public bool Play()
        {
            Services.Get<IMusicManager>()?.Play(m_Track);
            return true;
        }

        public bool Stop()
        {
            Services.Get<IMusicManager>()?.Stop();
            return true;
        }

        /// <summary>
        /// Nothing, and any other value, falls through without a call.
        /// </summary>
        private void PerformAction(Actions action)
        {
            switch (action)
            {
                case Actions.Play:
                    Play();
                    break;

                case Actions.Stop:
                    Stop();
                    break;
            }
        }

        private enum Actions
        {
            Nothing,
            Play,
            Stop,
        }
    }
}
