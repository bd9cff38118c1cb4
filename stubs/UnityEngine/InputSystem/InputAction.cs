// Stand-in for the Unity Input System package, not the package: InputAction and InputActionMap.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase
    {
        Disabled, Waiting, Started, Performed, Canceled
    }

    public sealed class InputAction
    {
        private readonly string m_Name;
        private InputActionMap m_ActionMap;
        private bool m_Enabled;

        public InputAction(string name = null)
        {
            m_Name = name;
        }

        public string name => m_Name;
        public bool enabled => m_Enabled;
        public InputActionMap actionMap => m_ActionMap;

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public void Enable()
        {
            m_Enabled = true;
        }

        public void Disable()
        {
            m_Enabled = false;
        }

        internal void SetActionMap(InputActionMap actionMap)
        {
            m_ActionMap = actionMap;
        }

        /// <summary>
        /// Sends the event of the phase (Started, Performed or Canceled); ignored while disabled.
        /// </summary>
        internal void Raise(InputActionPhase phase)
        {
            if (!m_Enabled)
            {
                return;
            }
            var context = new CallbackContext(this, phase);
            Action<CallbackContext> handler = phase switch
            {
                InputActionPhase.Started => started,
                InputActionPhase.Performed => performed,
                InputActionPhase.Canceled => canceled,
                _ => null,
            };
            handler?.Invoke(context);
        }

        public struct CallbackContext
        {
            internal CallbackContext(InputAction action, InputActionPhase phase)
            {
                this.action = action;
                this.phase = phase;
            }

            public InputAction action { get; }
            public InputActionPhase phase { get; }
        }
    }

    public sealed class InputActionMap
    {
        private readonly string m_Name;
        private readonly List<InputAction> m_Actions = new List<InputAction>();

        public InputActionMap(string name = null)
        {
            m_Name = name;
        }

        public string name => m_Name;
        public IReadOnlyList<InputAction> actions => m_Actions;

        /// <summary>
        /// Adds a new action to this map; names are unique within a map.
        /// </summary>
        public InputAction AddAction(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Action must have name", nameof(name));
            }
            if (m_Actions.Exists(a => string.Equals(a.name, name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new InvalidOperationException($"Cannot add action with duplicate name '{name}' to set '{m_Name}'");
            }
            var action = new InputAction(name);
            action.SetActionMap(this);
            m_Actions.Add(action);
            return action;
        }
    }
}
