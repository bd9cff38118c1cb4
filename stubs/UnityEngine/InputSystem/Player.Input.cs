// Stand-in for the Unity Input System package, not the package: the host's keyboard and typing.
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static partial class Player
    {
        /// <summary>
        /// Presses a key on the current keyboard, made on first use; the next frame sees it.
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
        /// Removes the devices of the last run, so a new run starts with no keys held.
        /// </summary>
        internal static void ResetInput()
        {
            Keyboard.current = null;
        }

        private static Keyboard GetKeyboard()
        {
            if (Keyboard.current == null)
            {
                new Keyboard().MakeCurrent();
            }
            return Keyboard.current;
        }
    }
}
