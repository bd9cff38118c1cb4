// Stand-in for the Unity Input System package, not the package: InputAction, InputActionMap and
// InputActionAsset. An enabled action goes Started, Performed and Canceled as its bound controls
// are pressed and released (a Hold interaction performs once held for its duration).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.InputSystem.Interactions;

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase
    {
        Disabled, Waiting, Started, Performed, Canceled
    }

    public enum InputActionChange
    {
        /// <summary>
        /// The package has ActionMapEnabled and ActionMapDisabled between ActionDisabled and
        /// ActionStarted, so these numbers differ from its numbers. Change relies on this order: it
        /// casts a phase to the change with the same number, so Started 2, Performed 3 and Canceled
        /// 4 give ActionStarted, ActionPerformed and ActionCanceled.
        /// </summary>
        ActionEnabled, ActionDisabled, ActionStarted, ActionPerformed, ActionCanceled
    }

    public sealed class InputAction
    {
        private readonly string m_Name;
        internal readonly List<InputBinding> m_Bindings = new List<InputBinding>();
        private InputActionMap m_ActionMap;
        private InputActionPhase m_Phase = InputActionPhase.Disabled;
        private float m_StartTime;
        private HoldInteraction m_Hold;

        /// <summary>
        /// The package's constructor takes an action type between name and binding, so a call that
        /// passes the binding by position means something else there; named arguments work with
        /// both.
        /// </summary>
        public InputAction(string name = null, string binding = null, string interactions = null)
        {
            m_Name = name;
            this.interactions = interactions;
            if (binding != null)
            {
                AddBinding(binding);
            }
        }

        public string name => m_Name;
        public bool enabled => m_Phase != InputActionPhase.Disabled;
        public InputActionPhase phase => m_Phase;
        public InputActionMap actionMap => m_ActionMap;
        public IReadOnlyList<InputBinding> bindings => m_Bindings;

        /// <summary>
        /// The interactions of the action, e.g. "Hold(duration=0.5)".
        /// </summary>
        public string interactions { get; }

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public void AddBinding(string path, string groups = null)
        {
            m_Bindings.Add(new InputBinding { name = string.Empty, path = path, groups = groups });
        }

        /// <summary>
        /// Adds a composite binding ("2DVector"); its parts follow it, added with With.
        /// </summary>
        public CompositeSyntax AddCompositeBinding(string composite)
        {
            m_Bindings.Add(new InputBinding { name = composite, path = composite, isComposite = true });
            return new CompositeSyntax(this);
        }

        public void Enable()
        {
            if (!enabled)
            {
                m_Phase = InputActionPhase.Waiting;
                InputSystem.OnEnabled(this, true);
            }
        }

        /// <summary>
        /// An action in progress is canceled first.
        /// </summary>
        public void Disable()
        {
            if (enabled)
            {
                if (m_Phase == InputActionPhase.Started || m_Phase == InputActionPhase.Performed)
                {
                    Change(InputActionPhase.Canceled);
                }
                m_Phase = InputActionPhase.Disabled;
                InputSystem.OnEnabled(this, false);
            }
        }

        /// <summary>
        /// How far a running Hold is to performing (0 to 1); 1 once performed.
        /// </summary>
        public float GetTimeoutCompletionPercentage()
        {
            if (m_Phase == InputActionPhase.Performed)
            {
                return 1f;
            }
            return m_Phase == InputActionPhase.Started && m_Hold != null ? Mathf.Clamp01((Time.realtimeSinceStartup - m_StartTime) / m_Hold.duration) : 0f;
        }

        internal void SetActionMap(InputActionMap actionMap)
        {
            m_ActionMap = actionMap;
        }

        /// <summary>
        /// The bindings in effect: those in no group or in the asset's binding mask, with their
        /// overrides.
        /// </summary>
        internal IEnumerable<InputBinding> ActiveBindings
        {
            get
            {
                var mask = m_ActionMap?.asset?.bindingMask;
                // Composite parts stay in and each counts as a button of its own, so pressing any
                // one part actuates the action; the package instead combines the parts into one
                // value.
                return m_Bindings.Where(b => !b.isComposite && (mask == null || string.IsNullOrEmpty(b.groups) || mask.Value.Matches(b)));
            }
        }

        /// <summary>
        /// Follows the bound controls: the first one down starts (and, without Hold, performs) the
        /// action; the last one up cancels it.
        /// </summary>
        internal void Update()
        {
            bool isActuated = ActiveBindings.Any(b => InputSystem.devices.SelectMany(d => d.allControls).Any(c => c.isPressed && InputSystem.Matches(b.effectivePath, c)));
            if (isActuated && m_Phase == InputActionPhase.Waiting)
            {
                m_StartTime = Time.realtimeSinceStartup;
                m_Hold = (interactions ?? string.Empty).Contains("Hold") ? new HoldInteraction { duration = ParseDuration() } : null;
                Change(InputActionPhase.Started);
                if (m_Hold == null)
                {
                    Change(InputActionPhase.Performed);
                }
            }
            else if (!isActuated && (m_Phase == InputActionPhase.Started || m_Phase == InputActionPhase.Performed))
            {
                Change(InputActionPhase.Canceled);
                m_Phase = InputActionPhase.Waiting;
            }
            else if (m_Phase == InputActionPhase.Started && Time.realtimeSinceStartup - m_StartTime >= m_Hold.duration)
            {
                Change(InputActionPhase.Performed);
            }
        }

        private float ParseDuration()
        {
            int index = interactions.IndexOf("duration=", StringComparison.Ordinal);
            return index < 0 ? 0.4f : float.Parse(new string(interactions.Substring(index + 9).TakeWhile(c => char.IsDigit(c) || c == '.').ToArray()), CultureInfo.InvariantCulture);
        }

        private void Change(InputActionPhase phase)
        {
            m_Phase = phase;
            var context = new CallbackContext(this, phase, m_Hold);
            InputSystem.RaiseActionChange(this, (InputActionChange)phase);
            (phase == InputActionPhase.Started ? started : phase == InputActionPhase.Performed ? performed : canceled)?.Invoke(context);
        }

        public struct CallbackContext
        {
            internal CallbackContext(InputAction action, InputActionPhase phase, IInputInteraction interaction)
            {
                this.action = action;
                this.phase = phase;
                this.interaction = interaction;
            }

            public InputAction action { get; }
            public InputActionPhase phase { get; }
            public IInputInteraction interaction { get; }
        }

        public struct CompositeSyntax
        {
            private readonly InputAction m_Action;

            internal CompositeSyntax(InputAction action)
            {
                m_Action = action;
            }

            public CompositeSyntax With(string name, string binding, string groups = null)
            {
                m_Action.m_Bindings.Add(new InputBinding { name = name, path = binding, groups = groups, isPartOfComposite = true });
                return this;
            }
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
        public InputActionAsset asset { get; internal set; }

        /// <summary>
        /// True while any of its actions is enabled.
        /// </summary>
        public bool enabled => m_Actions.Any(a => a.enabled);

        public void Enable() => m_Actions.ForEach(a => a.Enable());

        public void Disable() => m_Actions.ForEach(a => a.Disable());

        /// <summary>
        /// Adds a new action to this map; names are unique within a map.
        /// </summary>
        public InputAction AddAction(string name, string binding = null, string interactions = null)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Action must have name", nameof(name));
            }
            if (m_Actions.Exists(a => string.Equals(a.name, name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new InvalidOperationException($"Cannot add action with duplicate name '{name}' to set '{m_Name}'");
            }
            var action = new InputAction(name, binding, interactions);
            action.SetActionMap(this);
            m_Actions.Add(action);
            return action;
        }
    }

    /// <summary>
    /// An asset of action maps; its binding mask picks the bindings the actions use.
    /// </summary>
    public class InputActionAsset : ScriptableObject
    {
        private readonly List<InputActionMap> m_ActionMaps = new List<InputActionMap>();

        public IReadOnlyList<InputActionMap> actionMaps => m_ActionMaps;

        public bool enabled => m_ActionMaps.Any(m => m.enabled);

        public InputBinding? bindingMask { get; set; }

        /// <summary>
        /// The package throws on an empty or duplicate map name; this stub accepts any name,
        /// duplicates included.
        /// </summary>
        public InputActionMap AddActionMap(string name)
        {
            var map = new InputActionMap(name) { asset = this };
            m_ActionMaps.Add(map);
            return map;
        }

        public void Enable() => m_ActionMaps.ForEach(m => m.Enable());

        public void Disable() => m_ActionMaps.ForEach(m => m.Disable());
    }
}

namespace UnityEngine.InputSystem.Interactions
{
    public interface IInputInteraction
    {
    }

    public class HoldInteraction : IInputInteraction
    {
        public float duration;
    }
}
