// Stand-in for the Unity Input System package, not the package: InputSystem with its devices,
// layouts and processors, and its update, which at each frame's start passes the controls the
// host changed to the running rebinds and the enabled actions bound to them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Layouts;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        private static readonly List<InputDevice> ms_Devices = new List<InputDevice>();
        private static readonly Dictionary<string, Type> ms_Layouts = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Type> ms_Processors = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        private static readonly List<ButtonControl> ms_Changed = new List<ButtonControl>();
        private static readonly List<InputAction> ms_Enabled = new List<InputAction>();
        internal static readonly List<InputActionRebindingExtensions.RebindingOperation> ms_Rebinds = new List<InputActionRebindingExtensions.RebindingOperation>();

        static InputSystem()
        {
            foreach (var type in typeof(InputDevice).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(InputDevice))))
            {
                ms_Layouts[type.Name] = type;
            }
            Player.FrameStarted += Update;
        }

        public static IReadOnlyList<InputDevice> devices => ms_Devices;

        /// <summary>
        /// Raised with the action whose phase or enabled state changed.
        /// </summary>
        public static event Action<object, InputActionChange> onActionChange;

        public static event Action<InputDevice, InputDeviceChange> onDeviceChange;

        public static event Action<string, InputControlLayoutChange> onLayoutChange;

        /// <summary>
        /// The stand-in has no settings object, so nothing changes them.
        /// </summary>
        public static event Action onSettingsChange;

        public static void RegisterLayout<T>(string name = null, InputDeviceMatcher? matches = null) where T : InputDevice
        {
            ms_Layouts[name ?? typeof(T).Name] = typeof(T);
            onLayoutChange?.Invoke(name ?? typeof(T).Name, InputControlLayoutChange.Added);
        }

        public static void RegisterProcessor<T>(string name = null) where T : InputProcessor
        {
            ms_Processors[name ?? typeof(T).Name] = typeof(T);
        }

        public static Type TryGetProcessor(string name) => ms_Processors.TryGetValue(name, out var type) ? type : null;

        public static bool IsFirstLayoutBasedOnSecond(string firstLayoutName, string secondLayoutName)
        {
            return ms_Layouts.TryGetValue(firstLayoutName, out var first) && ms_Layouts.TryGetValue(secondLayoutName, out var second) && second.IsAssignableFrom(first);
        }

        internal static string LayoutOf(Type type) => ms_Layouts.LastOrDefault(l => l.Value == type).Key ?? type.Name;

        /// <summary>
        /// The most general layout of the device ("Gamepad" for any gamepad), as rebinding writes it.
        /// </summary>
        internal static string BaseLayoutOf(InputDevice device)
        {
            var type = device.GetType();
            while (type.BaseType != typeof(InputDevice))
            {
                type = type.BaseType;
            }
            return LayoutOf(type);
        }

        /// <summary>
        /// True if the path ("&lt;Gamepad&gt;/buttonSouth", or "&lt;Gamepad&gt;" for the device)
        /// names the control.
        /// </summary>
        internal static bool Matches(string path, InputControl control)
        {
            var match = Regex.Match(path ?? string.Empty, "^<([^>]+)>(?:/(.+))?$");
            return match.Success && ms_Layouts.TryGetValue(match.Groups[1].Value, out var layout) && layout.IsInstanceOfType(control.device)
                && (match.Groups[2].Success ? control != control.device && string.Equals(control.name, match.Groups[2].Value, StringComparison.OrdinalIgnoreCase) : control == control.device);
        }

        internal static void Reset()
        {
            ms_Devices.Clear();
            ms_Changed.Clear();
            ms_Enabled.Clear();
            ms_Rebinds.Clear();
            Keyboard.current = null;
            Mouse.current = null;
            Gamepad.current = null;
            AddDevice(new Keyboard());
            AddDevice(new Mouse());
        }

        internal static T AddDevice<T>(T device) where T : InputDevice
        {
            ms_Devices.Add(device);
            device.MakeCurrent();
            onDeviceChange?.Invoke(device, InputDeviceChange.Added);
            return device;
        }

        internal static void Queue(ButtonControl control)
        {
            ms_Changed.Add(control);
            control.device.MakeCurrent();
        }

        internal static void OnEnabled(InputAction action, bool isEnabled)
        {
            if (isEnabled)
            {
                ms_Enabled.Add(action);
            }
            else
            {
                ms_Enabled.Remove(action);
            }
            RaiseActionChange(action, isEnabled ? InputActionChange.ActionEnabled : InputActionChange.ActionDisabled);
        }

        internal static void RaiseActionChange(InputAction action, InputActionChange change) => onActionChange?.Invoke(action, change);

        /// <summary>
        /// Each changed control, in order, goes to the rebinds (if pressed) and to the enabled
        /// actions bound to it; then rebinds and holds run their timers.
        /// </summary>
        private static void Update()
        {
            var changed = ms_Changed.ToArray();
            ms_Changed.Clear();
            foreach (var control in changed)
            {
                if (control.isPressed)
                {
                    ms_Rebinds.ToList().ForEach(r => r.OnPressed(control));
                }
                foreach (var action in ms_Enabled.ToArray())
                {
                    if (action.enabled && action.ActiveBindings.Any(b => Matches(b.effectivePath, control)))
                    {
                        action.Update();
                    }
                }
            }
            ms_Rebinds.ToList().ForEach(r => r.Update());
            ms_Enabled.Where(a => a.phase == InputActionPhase.Started).ToList().ForEach(a => a.Update());
        }
    }

    public enum InputControlLayoutChange
    {
        Added,
        Removed,
        Replaced,
    }

    public enum InputDeviceChange
    {
        Added,
        Removed,
    }

    public abstract class InputProcessor
    {
    }

    public abstract class InputProcessor<TValue> : InputProcessor where TValue : struct
    {
        public abstract TValue Process(TValue value, InputControl control);
    }
}

namespace UnityEngine.InputSystem.Layouts
{
    /// <summary>
    /// Describes the devices a layout is for (interface, manufacturer, product, ids); no device
    /// here carries such a description, so nothing is kept or matched.
    /// </summary>
    public struct InputDeviceMatcher
    {
        public InputDeviceMatcher WithInterface(string pattern) => this;
        public InputDeviceMatcher WithManufacturer(string pattern) => this;
        public InputDeviceMatcher WithProduct(string pattern) => this;
        public InputDeviceMatcher WithCapability<TValue>(string path, TValue value) => this;
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public sealed class InputControlLayoutAttribute : Attribute
    {
        public Type stateType { get; set; }
    }
}

namespace UnityEngine.InputSystem.LowLevel
{
    /// <summary>
    /// A raw input event; the stand-in passes controls, not event buffers.
    /// </summary>
    public struct InputEventPtr
    {
    }
}

namespace UnityEngine.InputSystem.Users
{
    public enum InputUserChange
    {
        Added,
        Removed,
        DevicePaired,
        DeviceUnpaired,
    }

    /// <summary>
    /// A player of the game with the devices paired to it. The stand-in has no users: all devices
    /// serve the one player, so these events are never raised.
    /// </summary>
    public struct InputUser
    {
        public static event Action<InputUser, InputUserChange, InputDevice> onChange;

        public static event Action<InputControl, LowLevel.InputEventPtr> onUnpairedDeviceUsed;
    }
}
