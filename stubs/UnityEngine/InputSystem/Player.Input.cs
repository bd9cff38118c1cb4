// Stand-in for the Unity Input System package, not the package: the host's keyboard, gamepad and
// typing.
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;

namespace UnityEngine
{
    public static partial class Player
    {
        /// <summary>
        /// Presses a key on the current keyboard; the next frame sees it, and actions bound to it
        /// react at that frame's start.
        /// </summary>
        public static void Press(Key key)
        {
            GetKeyboard()[key].SetPressed(true);
        }

        public static void Release(Key key)
        {
            GetKeyboard()[key].SetPressed(false);
        }

        /// <summary>
        /// Presses a button on the current gamepad, connected on first use, which makes it current.
        /// </summary>
        public static void Press(GamepadButton button)
        {
            GetGamepad()[button].SetPressed(true);
        }

        public static void Release(GamepadButton button)
        {
            GetGamepad()[button].SetPressed(false);
        }

        /// <summary>
        /// The current gamepad's motor speeds, (0, 0) without a gamepad.
        /// </summary>
        public static (float Low, float High) GetMotorSpeeds()
        {
            var gamepad = Gamepad.current;
            return gamepad == null ? (0f, 0f) : (gamepad.lowFrequencyMotorSpeed, gamepad.highFrequencyMotorSpeed);
        }

        /// <summary>
        /// Types text into the focused input field at its caret; false if no field has focus.
        /// </summary>
        public static bool TypeText(string text)
        {
            EventSystem system = EventSystem.current;
            GameObject selected = system == null ? null : system.currentSelectedGameObject;
            TMP_InputField field = selected == null ? null : selected.GetComponent<TMP_InputField>();
            if (field == null || !field.isFocused)
            {
                return false;
            }
            field.Type(text ?? string.Empty);
            return true;
        }

        /// <summary>
        /// Replaces the devices of the last run with a fresh keyboard and mouse, so a new run
        /// starts with no keys held and no gamepad.
        /// </summary>
        internal static void ResetInput()
        {
            InputSystem.InputSystem.Reset();
        }

        private static Keyboard GetKeyboard()
        {
            return Keyboard.current ?? InputSystem.InputSystem.AddDevice(new Keyboard());
        }

        private static Gamepad GetGamepad()
        {
            return Gamepad.current ?? InputSystem.InputSystem.AddDevice(new Gamepad());
        }
    }
}
