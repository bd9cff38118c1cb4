// Stand-in for the Unity Input System package, not the package: InputDevice, Keyboard, Mouse,
// Gamepad (with its motors) and their button controls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.LowLevel;

namespace UnityEngine.InputSystem
{
    public abstract class InputDevice : InputControl
    {
        private readonly List<ButtonControl> m_Controls = new List<ButtonControl>();

        protected InputDevice()
        {
            m_Device = this;
        }

        public IReadOnlyList<ButtonControl> allControls => m_Controls;

        /// <summary>
        /// Makes this the current device of its kind.
        /// </summary>
        public virtual void MakeCurrent()
        {
        }

        protected T Add<T>(T control) where T : ButtonControl
        {
            control.m_Device = this;
            m_Controls.Add(control);
            return control;
        }
    }

    /// <summary>
    /// A keyboard with one control per Key, named as the package names them ("space", "leftShift",
    /// "1"); the host presses and releases them.
    /// </summary>
    public class Keyboard : InputDevice
    {
        private readonly KeyControl[] m_Keys = new KeyControl[(int)Key.OEM5];

        public Keyboard()
        {
            var names = typeof(Key).GetFields(BindingFlags.Public | BindingFlags.Static).GroupBy(f => (int)f.GetValue(null)).ToDictionary(g => g.Key, g => g.First().Name);
            for (int i = 0; i < m_Keys.Length; ++i)
            {
                string name = names[i + 1];
                name = name.StartsWith("Digit") ? name.Substring(5) : name.StartsWith("OEM") ? name : char.ToLowerInvariant(name[0]) + name.Substring(1);
                m_Keys[i] = Add(new KeyControl((Key)(i + 1), name));
            }
        }

        public static Keyboard current { get; internal set; }

        public KeyControl this[Key key]
        {
            get
            {
                int index = (int)key - 1;
                if (index < 0 || index >= m_Keys.Length)
                {
                    throw new ArgumentOutOfRangeException(nameof(key));
                }
                return m_Keys[index];
            }
        }

        public KeyControl enterKey => this[Key.Enter];
        public KeyControl upArrowKey => this[Key.UpArrow];
        public KeyControl downArrowKey => this[Key.DownArrow];

        /// <summary>
        /// Either shift key: the right one while only it is held, else the left one.
        /// </summary>
        public ButtonControl shiftKey => this[Key.RightShift].isPressed && !this[Key.LeftShift].isPressed ? this[Key.RightShift] : this[Key.LeftShift];

        public override void MakeCurrent()
        {
            base.MakeCurrent();
            current = this;
        }
    }

    public class Mouse : InputDevice
    {
        public Mouse()
        {
            leftButton = Add(new ButtonControl("leftButton"));
            rightButton = Add(new ButtonControl("rightButton"));
            middleButton = Add(new ButtonControl("middleButton"));
            forwardButton = Add(new ButtonControl("forwardButton"));
            backButton = Add(new ButtonControl("backButton"));
        }

        public static Mouse current { get; internal set; }

        public ButtonControl leftButton { get; }
        public ButtonControl rightButton { get; }
        public ButtonControl middleButton { get; }
        public ButtonControl forwardButton { get; }
        public ButtonControl backButton { get; }

        /// <summary>
        /// Where the pointer is, in screen pixels; the host's Player.PointerEnter moves it.
        /// </summary>
        public Vector2Control position { get; } = new Vector2Control();

        public override void MakeCurrent()
        {
            base.MakeCurrent();
            current = this;
        }
    }

    /// <summary>
    /// A gamepad with its buttons (named as the package names them) and two rumble motors.
    /// </summary>
    public class Gamepad : InputDevice
    {
        private static readonly string[] ms_Names =
        {
            "dpad/up", "dpad/down", "dpad/left", "dpad/right", "buttonNorth", "buttonEast", "buttonSouth", "buttonWest",
            "leftStickPress", "rightStickPress", "leftShoulder", "rightShoulder", "start", "select", "leftTrigger", "rightTrigger",
        };
        private readonly ButtonControl[] m_Buttons;

        public Gamepad()
        {
            m_Buttons = ms_Names.Select(n => Add(new ButtonControl(n))).ToArray();
        }

        public static Gamepad current { get; internal set; }

        public static IReadOnlyList<Gamepad> all => InputSystem.devices.OfType<Gamepad>().ToArray();

        public ButtonControl this[GamepadButton button] => m_Buttons[button >= GamepadButton.LeftTrigger ? (int)button - 18 : (int)button];

        internal float lowFrequencyMotorSpeed { get; private set; }
        internal float highFrequencyMotorSpeed { get; private set; }

        public void SetMotorSpeeds(float lowFrequency, float highFrequency)
        {
            lowFrequencyMotorSpeed = lowFrequency;
            highFrequencyMotorSpeed = highFrequency;
        }

        public void ResetHaptics() => SetMotorSpeeds(0f, 0f);

        public override void MakeCurrent()
        {
            base.MakeCurrent();
            current = this;
        }
    }
}

namespace UnityEngine.InputSystem.LowLevel
{
    public enum GamepadButton
    {
        DpadUp, DpadDown, DpadLeft, DpadRight, North, East, South, West,
        LeftStick, RightStick, LeftShoulder, RightShoulder, Start, Select,
        LeftTrigger = 32, RightTrigger = 33,
        X = West, Y = North, A = South, B = East, Cross = South, Square = West, Triangle = North, Circle = East,
    }
}

namespace UnityEngine.InputSystem.XInput
{
    public class XInputController : Gamepad
    {
    }
}

namespace UnityEngine.InputSystem.DualShock
{
    public class DualShockGamepad : Gamepad
    {
    }

    public class DualSenseGamepadHID : DualShockGamepad
    {
    }
}

namespace UnityEngine.InputSystem.Switch
{
    public class SwitchProControllerHID : Gamepad
    {
    }
}

namespace UnityEngine.InputSystem.HID
{
    public class HID : InputDevice
    {
    }
}

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// A control of a device; its path within the device is its name ("dpad/up").
    /// </summary>
    public abstract class InputControl
    {
        internal InputDevice m_Device;

        public string name { get; protected set; }

        public InputDevice device => m_Device;
    }
}

namespace UnityEngine.InputSystem.Controls
{
    /// <summary>
    /// A press or release is seen during the frame that runs next after it happens; actions bound
    /// to the control see it at that frame's start.
    /// </summary>
    public class ButtonControl : InputControl
    {
        private bool m_IsPressed;
        private int m_PressedFrame = -1;

        public ButtonControl(string name)
        {
            this.name = name;
        }

        public bool isPressed => m_IsPressed;
        public bool wasPressedThisFrame => m_PressedFrame == Time.frameCount;

        /// <summary>
        /// Pressing a pressed button or releasing a released one changes nothing.
        /// </summary>
        internal void SetPressed(bool isPressed)
        {
            if (m_IsPressed == isPressed)
            {
                return;
            }
            m_IsPressed = isPressed;
            if (isPressed)
            {
                m_PressedFrame = Time.nextFrameCount;
            }
            InputSystem.Queue(this);
        }
    }

    public class Vector2Control
    {
        internal Vector2 m_Value;

        public Vector2 ReadValue() => m_Value;
    }

    public class KeyControl : ButtonControl
    {
        public KeyControl(Key keyCode, string name) : base(name)
        {
            this.keyCode = keyCode;
        }

        public Key keyCode { get; }
    }
}
