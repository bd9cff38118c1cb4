// Stand-in for the Unity engine, not the engine: Component, Behaviour and MonoBehaviour with their messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_IsAwake;
        internal bool m_IsStarted;
        internal bool m_IsEnabledCalled;

        public GameObject gameObject => m_GameObject;

        public Transform transform => m_GameObject?.transform;

        public override string name
        {
            get => m_GameObject?.name ?? string.Empty;
            set => m_GameObject.name = value;
        }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();

        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);

        public bool TryGetComponent<T>(out T component) => m_GameObject.TryGetComponent(out component);

        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();

        public void GetComponents<T>(List<T> results) => m_GameObject.GetComponents(results);

        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentInParent<T>(includeInactive);

        public T[] GetComponentsInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentsInParent<T>(includeInactive);

        public void SendMessage(string methodName, object value = null) => m_GameObject.SendMessage(methodName, value);

        internal virtual bool IsEnabledSelf => true;

        /// <summary>
        /// Runs Awake once, then OnEnable while enabled, as the object becomes active.
        /// </summary>
        internal void Activate()
        {
            if (m_IsDestroyed)
            {
                return;
            }
            if (!m_IsAwake)
            {
                m_IsAwake = true;
                Player.Call(this, "Awake");
                if (m_IsDestroyed || !m_GameObject.activeInHierarchy)
                {
                    return;
                }
            }
            if (IsEnabledSelf && !m_IsEnabledCalled)
            {
                m_IsEnabledCalled = true;
                Player.Call(this, "OnEnable");
                if (!m_IsStarted)
                {
                    Player.QueueStart(this);
                }
            }
        }

        internal void Deactivate(bool stopCoroutines = true)
        {
            if (m_IsEnabledCalled)
            {
                m_IsEnabledCalled = false;
                Player.Call(this, "OnDisable");
            }
            if (stopCoroutines && this is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
            }
        }

        internal override void DestroyNow()
        {
            if (m_IsDestroyed)
            {
                return;
            }
            Deactivate();
            if (m_IsAwake)
            {
                Player.Call(this, "OnDestroy");
            }
            base.DestroyNow();
            m_GameObject?.m_Components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (m_GameObject != null && m_GameObject.activeInHierarchy)
                {
                    if (value)
                    {
                        Activate();
                    }
                    else
                    {
                        Deactivate(false);
                    }
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;

        internal override bool IsEnabledSelf => m_Enabled;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            m_Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            m_Coroutines.FirstOrDefault(c => c.m_Root == routine)?.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in m_Coroutines.ToArray())
            {
                coroutine.Stop();
            }
        }
    }
}
