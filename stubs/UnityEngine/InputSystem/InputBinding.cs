// Stand-in for the Unity Input System package, not the package: InputBinding, InputControlScheme
// and interactive rebinding, which completes when the host actuates a control.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// A binding of an action to a control path ("&lt;Keyboard&gt;/space") in groups
    /// ("Keyboard;Gamepad"); as a mask, a null field matches anything.
    /// </summary>
    public struct InputBinding
    {
        public string name { get; set; }
        public string path { get; set; }
        public string overridePath { get; set; }
        public string groups { get; set; }
        public bool isComposite { get; set; }
        public bool isPartOfComposite { get; set; }

        public string effectivePath => overridePath ?? path;

        public static InputBinding MaskByGroup(string group) => new InputBinding { groups = group };

        /// <summary>
        /// As a mask: true if the binding is in this mask's group.
        /// </summary>
        internal bool Matches(InputBinding binding)
        {
            return groups == null || (binding.groups ?? string.Empty).Split(';').Contains(groups, StringComparer.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// A named set of required devices ("&lt;Gamepad&gt;") whose bindings share a binding group.
    /// </summary>
    public struct InputControlScheme : IEquatable<InputControlScheme>
    {
        public InputControlScheme(string name, IEnumerable<DeviceRequirement> devices = null, string bindingGroup = null)
        {
            this.name = name;
            this.bindingGroup = bindingGroup ?? name;
            m_DeviceRequirements = devices?.ToArray();
        }

        private readonly DeviceRequirement[] m_DeviceRequirements;

        public string name { get; }
        public string bindingGroup { get; }

        /// <summary>
        /// Empty for the default scheme too.
        /// </summary>
        public IReadOnlyList<DeviceRequirement> deviceRequirements => m_DeviceRequirements ?? Array.Empty<DeviceRequirement>();

        /// <summary>
        /// The scheme whose required devices are all present (and that uses mustIncludeDevice,
        /// if given), preferring the one that uses the most devices; null if none.
        /// </summary>
        public static InputControlScheme? FindControlSchemeForDevices(IReadOnlyList<InputDevice> devices, IEnumerable<InputControlScheme> schemes, InputDevice mustIncludeDevice = null)
        {
            InputControlScheme? best = null;
            int bestScore = -1;
            foreach (var scheme in schemes)
            {
                var requirements = scheme.deviceRequirements;
                var used = requirements.Select(r => devices.FirstOrDefault(d => InputSystem.Matches(r.controlPath, d))).ToArray();
                bool isMatch = requirements.Zip(used, (r, d) => d != null || r.isOptional).All(m => m)
                    && (mustIncludeDevice == null || used.Contains(mustIncludeDevice));
                int score = used.Count(d => d != null);
                if (isMatch && score > bestScore)
                {
                    best = scheme;
                    bestScore = score;
                }
            }
            return best;
        }

        public bool Equals(InputControlScheme other)
        {
            return string.Equals(name, other.name, StringComparison.OrdinalIgnoreCase) && string.Equals(bindingGroup, other.bindingGroup, StringComparison.OrdinalIgnoreCase)
                && deviceRequirements.SequenceEqual(other.deviceRequirements);
        }

        public override bool Equals(object obj) => obj is InputControlScheme other && Equals(other);

        public override int GetHashCode() => (name ?? string.Empty).ToLowerInvariant().GetHashCode();

        public static bool operator ==(InputControlScheme left, InputControlScheme right) => left.Equals(right);

        public static bool operator !=(InputControlScheme left, InputControlScheme right) => !left.Equals(right);

        public struct DeviceRequirement
        {
            public string controlPath { get; set; }
            public bool isOptional { get; set; }
        }
    }

    public static class InputActionRebindingExtensions
    {
        /// <summary>
        /// The index of the first binding the mask matches, or -1.
        /// </summary>
        public static int GetBindingIndex(this InputAction action, InputBinding bindingMask)
        {
            return action.m_Bindings.FindIndex(b => bindingMask.Matches(b));
        }

        /// <summary>
        /// The binding's effective path in words ("Button South"), with its device layout
        /// ("Gamepad") and its control path on the device ("buttonSouth").
        /// </summary>
        public static string GetBindingDisplayString(this InputAction action, int bindingIndex, out string deviceLayoutName, out string controlPath)
        {
            var match = Regex.Match(action.bindings[bindingIndex].effectivePath ?? string.Empty, "^<([^>]*)>/(.*)$");
            deviceLayoutName = match.Success ? match.Groups[1].Value : null;
            controlPath = match.Success ? match.Groups[2].Value : null;
            string words = Regex.Replace(controlPath ?? string.Empty, "(?<=[a-z0-9])(?=[A-Z])", " ");
            return Regex.Replace(words, @"(^|/| )([a-z])", m => m.Groups[1].Value + char.ToUpperInvariant(m.Groups[2].Value[0]));
        }

        public static RebindingOperation PerformInteractiveRebinding(this InputAction action, int bindingIndex = -1)
        {
            return new RebindingOperation(action, bindingIndex);
        }

        /// <summary>
        /// Listens, once started, for the host to press a control: the canceling control cancels,
        /// an excluded one is ignored, any other becomes the new path of the binding once no other
        /// control follows within the match wait. With no control within the timeout it cancels.
        /// </summary>
        public sealed class RebindingOperation : IDisposable
        {
            private readonly InputAction m_Action;
            private readonly int m_BindingIndex;
            private readonly List<string> m_Excluded = new List<string>();
            private string m_CancelPath;
            private float m_WaitForAnother;
            private float m_Timeout;
            private InputBinding? m_BindingMask;
            private Action<RebindingOperation> m_OnCancel;
            private Action<RebindingOperation> m_OnComplete;
            private float m_StartTime;
            private InputControl m_Candidate;
            private float m_CandidateTime;

            internal RebindingOperation(InputAction action, int bindingIndex)
            {
                m_Action = action;
                m_BindingIndex = bindingIndex;
            }

            public bool started { get; private set; }

            public RebindingOperation WithControlsExcluding(string path)
            {
                m_Excluded.Add(path);
                return this;
            }

            public RebindingOperation WithCancelingThrough(string path)
            {
                m_CancelPath = path;
                return this;
            }

            public RebindingOperation OnMatchWaitForAnother(float seconds)
            {
                m_WaitForAnother = seconds;
                return this;
            }

            public RebindingOperation WithTimeout(float timeInSeconds)
            {
                m_Timeout = timeInSeconds;
                return this;
            }

            public RebindingOperation WithBindingGroup(string group) => WithBindingMask(InputBinding.MaskByGroup(group));

            public RebindingOperation WithBindingMask(InputBinding? bindingMask)
            {
                m_BindingMask = bindingMask;
                return this;
            }

            public RebindingOperation OnCancel(Action<RebindingOperation> callback)
            {
                m_OnCancel = callback;
                return this;
            }

            public RebindingOperation OnComplete(Action<RebindingOperation> callback)
            {
                m_OnComplete = callback;
                return this;
            }

            /// <summary>
            /// The action must be disabled, as in the package.
            /// </summary>
            public RebindingOperation Start()
            {
                if (m_Action.enabled)
                {
                    throw new InvalidOperationException($"Cannot rebind action '{m_Action.name}' while it is enabled");
                }
                started = true;
                m_Candidate = null;
                m_StartTime = Time.realtimeSinceStartup;
                InputSystem.ms_Rebinds.Add(this);
                return this;
            }

            public void Cancel()
            {
                if (started)
                {
                    Finish();
                    m_OnCancel?.Invoke(this);
                }
            }

            public void Dispose() => Finish();

            private void Finish()
            {
                started = false;
                InputSystem.ms_Rebinds.Remove(this);
            }

            internal void OnPressed(InputControl control)
            {
                if (m_CancelPath != null && InputSystem.Matches(m_CancelPath, control))
                {
                    Cancel();
                }
                else if (!m_Excluded.Any(p => InputSystem.Matches(p, control)))
                {
                    m_Candidate = control;
                    m_CandidateTime = Time.realtimeSinceStartup;
                }
            }

            internal void Update()
            {
                float now = Time.realtimeSinceStartup;
                if (m_Candidate != null && now - m_CandidateTime >= m_WaitForAnother)
                {
                    int index = m_BindingIndex >= 0 ? m_BindingIndex : m_Action.m_Bindings.FindIndex(b => !b.isComposite && (m_BindingMask == null || m_BindingMask.Value.Matches(b)));
                    if (index >= 0)
                    {
                        var binding = m_Action.m_Bindings[index];
                        binding.overridePath = $"<{InputSystem.BaseLayoutOf(m_Candidate.device)}>/{m_Candidate.name}";
                        m_Action.m_Bindings[index] = binding;
                    }
                    Finish();
                    m_OnComplete?.Invoke(this);
                }
                else if (m_Candidate == null && m_Timeout > 0 && now - m_StartTime >= m_Timeout)
                {
                    Cancel();
                }
            }
        }
    }
}

namespace UnityEngine.InputSystem.Utilities
{
    public static class ReadOnlyArrayExtensions
    {
        public static int IndexOf<TValue>(this IReadOnlyList<TValue> array, Predicate<TValue> predicate)
        {
            for (int i = 0; i < array.Count; i++)
            {
                if (predicate(array[i]))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
