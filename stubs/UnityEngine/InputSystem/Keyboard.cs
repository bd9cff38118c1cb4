// Stand-in for the Unity Input System package, not the package: InputDevice, Keyboard and the
// button controls.
using System;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public abstract class InputDevice
    {
        /// <summary>
        /// Makes this the current device of its kind.
        /// </summary>
        public virtual void MakeCurrent()
        {
        }
    }

    /// <summary>
    /// A keyboard with one control per Key; the host presses and releases them.
    /// </summary>
    public class Keyboard : InputDevice
    {
        private readonly KeyControl[] m_Keys = new KeyControl[(int)Key.OEM5];

        public Keyboard()
        {
            for (int i = 0; i < m_Keys.Length; ++i)
            {
                m_Keys[i] = new KeyControl((Key)(i + 1));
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

        public override void MakeCurrent()
        {
            base.MakeCurrent();
            current = this;
        }
    }
}

namespace UnityEngine.InputSystem.Controls
{
    /// <summary>
    /// A press or release is seen during the frame that runs next after it happens.
    /// </summary>
    public class ButtonControl
    {
        private bool m_IsPressed;
        private int m_PressedFrame = -1;
        private int m_ReleasedFrame = -1;

        public bool isPressed => m_IsPressed;
        public bool wasPressedThisFrame => m_PressedFrame == Time.frameCount;
        public bool wasReleasedThisFrame => m_ReleasedFrame == Time.frameCount;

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
            else
            {
                m_ReleasedFrame = Time.nextFrameCount;
            }
        }
    }

    public class KeyControl : ButtonControl
    {
        public KeyControl(Key keyCode)
        {
            this.keyCode = keyCode;
        }

        public Key keyCode { get; }
    }
}
