/*
 * Base class that turns Unity's Awake, Start, OnEnable, OnDisable and OnDestroy messages into
 * overridable hooks and tracks which stage has been reached. Activation comes in pairs:
 * OnActivated first runs from Start and after that from each later OnEnable. OnDeactivated runs
 * only after a matching activation. Subclasses override the virtual hooks, because the message
 * methods themselves are not virtual.
 */
using UnityEngine;

namespace Scaffold
{
    public abstract class LifecycleBehaviour : MonoBehaviour
    {
        private bool m_IsAwake;
        private bool m_IsStarted;
        private bool m_IsActivated;
        private bool m_IsDestroyed;

        public bool IsAwake => m_IsAwake;
        public bool IsStarted => m_IsStarted;
        public bool IsActivated => m_IsActivated;
        public bool IsDestroyed => m_IsDestroyed;

        protected void Awake()
        {
            OnAwake();

            // The flag is set after OnAwake returns, so IsAwake is still false while OnAwake runs.
            m_IsAwake = true;
        }

        protected void Start()
        {
            OnStart();

            // OnEnable fires before Start on the first enable while m_IsStarted is still false, so
            // the first activation waits until here and OnActivated sees what OnStart set up.
            if (!m_IsStarted)
            {
                m_IsStarted = true;

                OnActivated();
                m_IsActivated = true;
            }
        }

        protected void OnEnable()
        {
            if (m_IsStarted && !m_IsActivated)
            {
                OnActivated();
                m_IsActivated = true;
            }
        }

        protected void OnDisable()
        {
            // A disable before Start leaves m_IsActivated false, so OnDeactivated never fires
            // without an earlier OnActivated.
            if (m_IsActivated)
            {
                OnDeactivated();
                m_IsActivated = false;
            }
        }

        protected void OnDestroy()
        {
            if (!m_IsDestroyed)
            {
                OnDestroyed();
                m_IsDestroyed = true;
            }
        }

        protected virtual void OnAwake()
        {

        }

        protected virtual void OnStart()
        {

        }

        protected virtual void OnActivated()
        {

        }

        protected virtual void OnDeactivated()
        {

        }

        protected virtual void OnDestroyed()
        {

        }
    }
}
