// Stand-in for the Unity engine, not the engine: GameObject with its components, activation and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        private bool m_ActiveSelf = true;
        internal SceneData m_Scene = Player.ActiveScene;
        private bool m_IsDestroying;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var transform = new Transform();
            transform.m_GameObject = this;
            m_Components.Add(transform);
            Player.Register(this);
            foreach (var type in components)
            {
                AddComponent(type);
            }
        }

        public GameObject gameObject => this;

        public Transform transform => (Transform)m_Components[0];

        public Scene scene => new Scene(transform.root.gameObject.m_Scene);

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (m_IsDestroyed || m_IsDestroying || !m_ActiveSelf)
                {
                    return false;
                }
                var parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive)
            {
                transform.OnHierarchyActiveChanged(isActive);
            }
        }

        internal void OnActiveChanged(bool isActive)
        {
            foreach (var component in m_Components.ToArray())
            {
                if (isActive)
                {
                    component.Activate();
                }
                else
                {
                    component.Deactivate();
                }
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                return transform as RectTransform ?? (RectTransform)(m_Components[0] = transform.ToRectTransform());
            }
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && m_Components.Any(c => DisallowsWith(c.GetType(), type)))
            {
                Debug.LogWarning($"Can't add component '{type.Name}' to {name} because it already has one.");
                return null;
            }

            var component = (Component)Player.Create(type);
            component.m_GameObject = this;
            m_Components.Add(component);
            if (activeInHierarchy)
            {
                component.Activate();
            }
            return component;
        }

        private static bool DisallowsWith(Type existing, Type added)
        {
            for (var type = added; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                if (type.IsDefined(typeof(DisallowMultipleComponent), false) && type.IsAssignableFrom(existing))
                {
                    return true;
                }
            }
            return false;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => LiveComponents().FirstOrDefault(type.IsInstanceOfType);

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public bool TryGetComponent(Type type, out Component component)
        {
            component = GetComponent(type);
            return component != null;
        }

        public T[] GetComponents<T>() => LiveComponents().OfType<T>().ToArray();

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(LiveComponents().OfType<T>());
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return new T[0];
            }
            var results = new List<T>(GetComponents<T>());
            foreach (Transform child in transform)
            {
                results.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            }
            return results.ToArray();
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    var component = t.gameObject.GetComponent<T>();
                    if (component != null)
                    {
                        return component;
                    }
                }
            }
            return default;
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var results = new List<T>();
            for (var t = transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    results.AddRange(t.gameObject.GetComponents<T>());
                }
            }
            return results.ToArray();
        }

        private IEnumerable<Component> LiveComponents() => m_Components.Where(c => !c.m_IsDestroyed);

        /// <summary>
        /// Calls the named message on every component that has it, as SendMessage does.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var component in LiveComponents().ToArray())
            {
                if (component is Behaviour b && b.isActiveAndEnabled || !(component is Behaviour))
                {
                    Player.Call(component, methodName, value);
                }
            }
        }

        internal override void DestroyNow()
        {
            if (m_IsDestroyed || m_IsDestroying)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_IsDestroying = true;
            if (wasActive)
            {
                transform.OnHierarchyActiveChanged(false);
            }
            foreach (Transform child in transform.Children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            foreach (var component in m_Components.Skip(1).Reverse().ToArray())
            {
                component.DestroyNow();
            }
            transform.SetParent(null, false);
            transform.m_IsDestroyed = true;
            base.DestroyNow();
            Player.Unregister(this);
        }
    }
}
