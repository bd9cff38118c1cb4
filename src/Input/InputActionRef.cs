using System;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Scaffold.Input
{
    /// <summary>
    /// Serialisable reference to an input action. The default value refers to no action.
    /// </summary>
    [Serializable]
    public struct InputActionRef : IEquatable<InputActionRef>
    {
        [SerializeField] private InputAction m_Action;

        public InputActionRef(InputAction action)
        {
            m_Action = action;
        }

        /// <summary>
        /// Gets the referenced action, or null.
        /// </summary>
        public InputAction Action => m_Action;

        /// <summary>
        /// Gets the action's name, or null when there is no action.
        /// </summary>
        public string Name => m_Action?.name;

        /// <summary>
        /// Gets if there is an action and it is enabled.
        /// </summary>
        public bool IsEnabled => m_Action != null && m_Action.enabled;

        /// <summary>
        /// Adds the listeners to the action's phase events. Null listeners and a missing action are
        /// ignored.
        /// </summary>
        public void RegisterListeners(Action<InputAction.CallbackContext> started, Action<InputAction.CallbackContext> performed, Action<InputAction.CallbackContext> canceled)
        {
            if (m_Action != null)
            {
                m_Action.started += started;
                m_Action.performed += performed;
                m_Action.canceled += canceled;
            }
        }

        /// <summary>
        /// Removes listeners added with RegisterListeners.
        /// </summary>
        public void UnregisterListeners(Action<InputAction.CallbackContext> started, Action<InputAction.CallbackContext> performed, Action<InputAction.CallbackContext> canceled)
        {
            if (m_Action != null)
            {
                m_Action.started -= started;
                m_Action.performed -= performed;
                m_Action.canceled -= canceled;
            }
        }

        /// <summary>
        /// Two references are equal when they refer to the same action.
        /// </summary>
        public bool Equals(InputActionRef other) => ReferenceEquals(m_Action, other.m_Action);

        public override bool Equals(object obj) => obj is InputActionRef other && Equals(other);

        public override int GetHashCode() => m_Action?.GetHashCode() ?? 0;

        public static bool operator ==(InputActionRef left, InputActionRef right) => left.Equals(right);

        public static bool operator !=(InputActionRef left, InputActionRef right) => !left.Equals(right);

        public static implicit operator InputAction(InputActionRef actionRef) => actionRef.m_Action;
    }
}
