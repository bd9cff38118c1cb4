/*
 * Maps keyboard binding IDs to inspector-assigned icon entries and returns the matching Sprite,
 * stored as a Unity asset made from the Create menu. GetBindingIcon switches on the exact binding
 * string, picks one Icon from one of eight serialized groups, and hands it with the pressed flag
 * to the inherited GetIcon, which produces the Sprite. For left and right modifiers, the shared
 * modifier entry is passed as an extra argument. The lookup only reads the groups, so no state
 * carries over between calls.
 */
using System;
using UnityEngine;

namespace Scaffold.InputUI
{
    /// <summary>
    /// The menu entry lets designers create instances as assets; which sprites are shown is decided
    /// per asset in the inspector, not in code.
    /// </summary>
    [CreateAssetMenu(menuName = "Scaffold/Input UI/Keyboard Icons")]
    public class KeyboardIcons : BaseInputIcons
    {
        /// <summary>
        /// Each group is a private serializable struct in a serialized field, so Unity shows it as
        /// a foldout and saves its values with the asset. Unity matches saved data by field name,
        /// so renaming one of these fields or a struct member loses the value stored under the old
        /// name.
        /// </summary>
        [SerializeField]
        private FunctionKeys m_FunctionKeys;

        [SerializeField]
        private SystemKeys m_SystemKeys;

        [SerializeField]
        private NumericKeys m_NumericKeys;

        [SerializeField]
        private AlphaKeys m_AlphaKeys;

        [SerializeField]
        private PunctuationKeys m_PunctuationKeys;

        [SerializeField]
        private NavigationKeys m_NavigationKeys;

        /// <summary>
        /// Numpad keys have their own group, so "numpad1" and "1" resolve to different fields and
        /// can carry different art.
        /// </summary>
        [SerializeField]
        private NumpadKeys m_NumpadKeys;

        [SerializeField]
        private OtherKeys m_OtherKeys;

        /// <summary>
        /// Returns the Sprite for one keyboard control, or null when the ID is not listed. Matching
        /// is ordinal and case-sensitive, so "F1" or "LeftShift" miss and fall to default. A null
        /// bindingID also reaches default, because no case matches null, and logs the warning with
        /// an empty name. Each case returns straight from the switch, so supporting a new key takes
        /// a struct member and a case here.
        /// </summary>
        public override Sprite GetBindingIcon(string bindingID, bool isPressed)
        {
            switch (bindingID)
            {
                // Function keys map one to one by number, for example "f10" reads m_F10.
                case "f1": return GetIcon(m_FunctionKeys.m_F1, isPressed);
                case "f2": return GetIcon(m_FunctionKeys.m_F2, isPressed);
                case "f3": return GetIcon(m_FunctionKeys.m_F3, isPressed);
                case "f4": return GetIcon(m_FunctionKeys.m_F4, isPressed);
                case "f5": return GetIcon(m_FunctionKeys.m_F5, isPressed);
                case "f6": return GetIcon(m_FunctionKeys.m_F6, isPressed);
                case "f7": return GetIcon(m_FunctionKeys.m_F7, isPressed);
                case "f8": return GetIcon(m_FunctionKeys.m_F8, isPressed);
                case "f9": return GetIcon(m_FunctionKeys.m_F9, isPressed);
                case "f10": return GetIcon(m_FunctionKeys.m_F10, isPressed);
                case "f11": return GetIcon(m_FunctionKeys.m_F11, isPressed);
                case "f12": return GetIcon(m_FunctionKeys.m_F12, isPressed);

                // Several IDs differ from their field names: "escape" reads m_Esc, "enter" reads
                // m_Return, "meta" reads m_Windows and "contextMenu" reads m_Menu.
                case "escape": return GetIcon(m_SystemKeys.m_Esc, isPressed);
                case "backspace": return GetIcon(m_SystemKeys.m_Backspace, isPressed);
                case "tab": return GetIcon(m_SystemKeys.m_Tab, isPressed);
                case "capsLock": return GetIcon(m_SystemKeys.m_CapsLock, isPressed);
                case "enter": return GetIcon(m_SystemKeys.m_Return, isPressed);
                case "shift": return GetIcon(m_SystemKeys.m_Shift, isPressed);
                // Side-specific IDs pass the side entry first and the shared Shift entry second.
                // The same pairing is used for Ctrl, Meta and Alt, while the plain "shift",
                // "ctrl", "meta" and "alt" IDs pass only the shared entry.
                case "leftShift": return GetIcon(m_SystemKeys.m_LeftShift, m_SystemKeys.m_Shift, isPressed);
                case "rightShift": return GetIcon(m_SystemKeys.m_RightShift, m_SystemKeys.m_Shift, isPressed);
                case "ctrl": return GetIcon(m_SystemKeys.m_Control, isPressed);
                case "leftCtrl": return GetIcon(m_SystemKeys.m_LeftControl, m_SystemKeys.m_Control, isPressed);
                case "rightCtrl": return GetIcon(m_SystemKeys.m_RightControl, m_SystemKeys.m_Control, isPressed);
                case "meta": return GetIcon(m_SystemKeys.m_Windows, isPressed);
                case "leftMeta": return GetIcon(m_SystemKeys.m_LeftWindows, m_SystemKeys.m_Windows, isPressed);
                case "rightMeta": return GetIcon(m_SystemKeys.m_RightWindows, m_SystemKeys.m_Windows, isPressed);
                case "alt": return GetIcon(m_SystemKeys.m_Alt, isPressed);
                case "leftAlt": return GetIcon(m_SystemKeys.m_LeftAlt, m_SystemKeys.m_Alt, isPressed);
                case "rightAlt": return GetIcon(m_SystemKeys.m_RightAlt, m_SystemKeys.m_Alt, isPressed);
                case "contextMenu": return GetIcon(m_SystemKeys.m_Menu, isPressed);

                // Top-row digits use the bare digit string as the ID, for example "0" reads m_0,
                // which the struct lists last, after m_9.
                case "1": return GetIcon(m_NumericKeys.m_1, isPressed);
                case "2": return GetIcon(m_NumericKeys.m_2, isPressed);
                case "3": return GetIcon(m_NumericKeys.m_3, isPressed);
                case "4": return GetIcon(m_NumericKeys.m_4, isPressed);
                case "5": return GetIcon(m_NumericKeys.m_5, isPressed);
                case "6": return GetIcon(m_NumericKeys.m_6, isPressed);
                case "7": return GetIcon(m_NumericKeys.m_7, isPressed);
                case "8": return GetIcon(m_NumericKeys.m_8, isPressed);
                case "9": return GetIcon(m_NumericKeys.m_9, isPressed);
                case "0": return GetIcon(m_NumericKeys.m_0, isPressed);

                // Letters are listed in the same row order as the AlphaKeys struct; the order of
                // cases has no effect on matching.
                case "q": return GetIcon(m_AlphaKeys.m_Q, isPressed);
                case "w": return GetIcon(m_AlphaKeys.m_W, isPressed);
                case "e": return GetIcon(m_AlphaKeys.m_E, isPressed);
                case "r": return GetIcon(m_AlphaKeys.m_R, isPressed);
                case "t": return GetIcon(m_AlphaKeys.m_T, isPressed);
                case "y": return GetIcon(m_AlphaKeys.m_Y, isPressed);
                case "u": return GetIcon(m_AlphaKeys.m_U, isPressed);
                case "i": return GetIcon(m_AlphaKeys.m_I, isPressed);
                case "o": return GetIcon(m_AlphaKeys.m_O, isPressed);
                case "p": return GetIcon(m_AlphaKeys.m_P, isPressed);
                case "a": return GetIcon(m_AlphaKeys.m_A, isPressed);
                case "s": return GetIcon(m_AlphaKeys.m_S, isPressed);
                case "d": return GetIcon(m_AlphaKeys.m_D, isPressed);
                case "f": return GetIcon(m_AlphaKeys.m_F, isPressed);
                case "g": return GetIcon(m_AlphaKeys.m_G, isPressed);
                case "h": return GetIcon(m_AlphaKeys.m_H, isPressed);
                case "j": return GetIcon(m_AlphaKeys.m_J, isPressed);
                case "k": return GetIcon(m_AlphaKeys.m_K, isPressed);
                case "l": return GetIcon(m_AlphaKeys.m_L, isPressed);
                case "z": return GetIcon(m_AlphaKeys.m_Z, isPressed);
                case "x": return GetIcon(m_AlphaKeys.m_X, isPressed);
                case "c": return GetIcon(m_AlphaKeys.m_C, isPressed);
                case "v": return GetIcon(m_AlphaKeys.m_V, isPressed);
                case "b": return GetIcon(m_AlphaKeys.m_B, isPressed);
                case "n": return GetIcon(m_AlphaKeys.m_N, isPressed);
                case "m": return GetIcon(m_AlphaKeys.m_M, isPressed);
                // Space is stored in AlphaKeys, after the bottom letter row, not in a group of its
                // own, so its slot appears there in the inspector.
                case "space": return GetIcon(m_AlphaKeys.m_Space, isPressed);

                // Punctuation IDs name the key, while the fields use other names: "backquote"
                // reads m_BackTick, "minus" reads m_Subtract, "leftBracket" and "rightBracket"
                // read m_LeftBrace and m_RightBrace, and "quote" reads m_Apostrophe.
                case "backquote": return GetIcon(m_PunctuationKeys.m_BackTick, isPressed);
                case "minus": return GetIcon(m_PunctuationKeys.m_Subtract, isPressed);
                case "equals": return GetIcon(m_PunctuationKeys.m_Equals, isPressed);
                case "leftBracket": return GetIcon(m_PunctuationKeys.m_LeftBrace, isPressed);
                case "rightBracket": return GetIcon(m_PunctuationKeys.m_RightBrace, isPressed);
                case "semicolon": return GetIcon(m_PunctuationKeys.m_SemiColon, isPressed);
                case "quote": return GetIcon(m_PunctuationKeys.m_Apostrophe, isPressed);
                case "hash": return GetIcon(m_PunctuationKeys.m_Hash, isPressed);
                case "backslash": return GetIcon(m_PunctuationKeys.m_Backslash, isPressed);
                case "comma": return GetIcon(m_PunctuationKeys.m_Comma, isPressed);
                case "period": return GetIcon(m_PunctuationKeys.m_Period, isPressed);
                case "slash": return GetIcon(m_PunctuationKeys.m_Slash, isPressed);

                // Arrow IDs carry an "Arrow" suffix that the fields drop, for example "upArrow"
                // reads m_Up.
                case "upArrow": return GetIcon(m_NavigationKeys.m_Up, isPressed);
                case "downArrow": return GetIcon(m_NavigationKeys.m_Down, isPressed);
                case "leftArrow": return GetIcon(m_NavigationKeys.m_Left, isPressed);
                case "rightArrow": return GetIcon(m_NavigationKeys.m_Right, isPressed);
                case "insert": return GetIcon(m_NavigationKeys.m_Insert, isPressed);
                case "delete": return GetIcon(m_NavigationKeys.m_Delete, isPressed);
                case "home": return GetIcon(m_NavigationKeys.m_Home, isPressed);
                case "end": return GetIcon(m_NavigationKeys.m_End, isPressed);
                case "pageUp": return GetIcon(m_NavigationKeys.m_PageUp, isPressed);
                case "pageDown": return GetIcon(m_NavigationKeys.m_PageDown, isPressed);

                // Numpad IDs use a "numpad" prefix, except "numLock", which still reads from this
                // group. "numpadMinus" reads m_NumSubtract.
                case "numpad1": return GetIcon(m_NumpadKeys.m_Num1, isPressed);
                case "numpad2": return GetIcon(m_NumpadKeys.m_Num2, isPressed);
                case "numpad3": return GetIcon(m_NumpadKeys.m_Num3, isPressed);
                case "numpad4": return GetIcon(m_NumpadKeys.m_Num4, isPressed);
                case "numpad5": return GetIcon(m_NumpadKeys.m_Num5, isPressed);
                case "numpad6": return GetIcon(m_NumpadKeys.m_Num6, isPressed);
                case "numpad7": return GetIcon(m_NumpadKeys.m_Num7, isPressed);
                case "numpad8": return GetIcon(m_NumpadKeys.m_Num8, isPressed);
                case "numpad9": return GetIcon(m_NumpadKeys.m_Num9, isPressed);
                case "numpad0": return GetIcon(m_NumpadKeys.m_Num0, isPressed);
                case "numpadPeriod": return GetIcon(m_NumpadKeys.m_NumPeriod, isPressed);
                case "numLock": return GetIcon(m_NumpadKeys.m_NumLock, isPressed);
                case "numpadDivide": return GetIcon(m_NumpadKeys.m_NumDivide, isPressed);
                case "numpadMultiply": return GetIcon(m_NumpadKeys.m_NumMultiply, isPressed);
                case "numpadMinus": return GetIcon(m_NumpadKeys.m_NumSubtract, isPressed);
                case "numpadPlus": return GetIcon(m_NumpadKeys.m_NumPlus, isPressed);
                case "numpadEnter": return GetIcon(m_NumpadKeys.m_NumEnter, isPressed);

                // The three keys that fit no other group come from OtherKeys.
                case "printScreen": return GetIcon(m_OtherKeys.m_PrintScreen, isPressed);
                case "scrollLock": return GetIcon(m_OtherKeys.m_ScrollLock, isPressed);
                case "pause": return GetIcon(m_OtherKeys.m_Pause, isPressed);

                // Any ID without an exact match, including a differently cased one, logs a warning
                // and returns null, so callers get null and no exception.
                default:
                    Log.Warning($"Unknown key: {bindingID}");
                    return null;
            }
        }

        /// <summary>
        /// Returns null for every ID, known or unknown, and unlike GetBindingIcon it logs nothing.
        /// </summary>
        public override Sprite GetBindingOverlayIcon(string bindingID)
        {
            return null;
        }

        /// <summary>
        /// The struct is private to this class, but its members are public so GetBindingIcon can
        /// read them directly.
        /// </summary>
        [Serializable]
        private struct FunctionKeys
        {
            public Icon m_F1;
            public Icon m_F2;
            public Icon m_F3;
            public Icon m_F4;
            public Icon m_F5;
            public Icon m_F6;
            public Icon m_F7;
            public Icon m_F8;
            public Icon m_F9;
            public Icon m_F10;
            public Icon m_F11;
            public Icon m_F12;
        }

        /// <summary>
        /// The [Space] attributes only add gaps in the inspector, placing each shared modifier
        /// entry just before its left and right variants.
        /// </summary>
        [Serializable]
        private struct SystemKeys
        {
            public Icon m_Esc;
            [Space]
            public Icon m_Backspace;
            public Icon m_Tab;
            public Icon m_CapsLock;
            public Icon m_Return;

            [Space]
            public Icon m_Shift;
            public Icon m_LeftShift;
            public Icon m_RightShift;

            [Space]
            public Icon m_Control;
            public Icon m_LeftControl;
            public Icon m_RightControl;

            [Space]
            public Icon m_Windows;
            public Icon m_LeftWindows;
            public Icon m_RightWindows;

            [Space]
            public Icon m_Alt;
            public Icon m_LeftAlt;
            public Icon m_RightAlt;

            [Space]
            public Icon m_Menu;
        }

        /// <summary>
        /// Members follow the letter rows, with [Space] between rows, so the inspector layout
        /// matches a keyboard.
        /// </summary>
        [Serializable]
        private struct AlphaKeys
        {
            public Icon m_Q;
            public Icon m_W;
            public Icon m_E;
            public Icon m_R;
            public Icon m_T;
            public Icon m_Y;
            public Icon m_U;
            public Icon m_I;
            public Icon m_O;
            public Icon m_P;
            [Space]
            public Icon m_A;
            public Icon m_S;
            public Icon m_D;
            public Icon m_F;
            public Icon m_G;
            public Icon m_H;
            public Icon m_J;
            public Icon m_K;
            public Icon m_L;
            [Space]
            public Icon m_Z;
            public Icon m_X;
            public Icon m_C;
            public Icon m_V;
            public Icon m_B;
            public Icon m_N;
            public Icon m_M;
            [Space]
            public Icon m_Space;
        }

        /// <summary>
        /// Digits run 1 to 9 and then 0, in the order of the top row.
        /// </summary>
        [Serializable]
        private struct NumericKeys
        {
            public Icon m_1;
            public Icon m_2;
            public Icon m_3;
            public Icon m_4;
            public Icon m_5;
            public Icon m_6;
            public Icon m_7;
            public Icon m_8;
            public Icon m_9;
            public Icon m_0;
        }

        /// <summary>
        /// The blank lines between members add no gap in the inspector; only [Space] does, and this
        /// struct has none.
        /// </summary>
        [Serializable]
        private struct PunctuationKeys
        {
            public Icon m_BackTick;
            public Icon m_Subtract;
            public Icon m_Equals;

            public Icon m_LeftBrace;
            public Icon m_RightBrace;
            public Icon m_SemiColon;

            public Icon m_Apostrophe;
            public Icon m_Hash;
            public Icon m_Backslash;

            public Icon m_Comma;
            public Icon m_Period;
            public Icon m_Slash;
        }

        [Serializable]
        private struct NavigationKeys
        {
            public Icon m_Up;
            public Icon m_Down;
            public Icon m_Left;
            public Icon m_Right;
            [Space]
            public Icon m_Insert;
            public Icon m_Delete;
            public Icon m_Home;
            public Icon m_End;
            public Icon m_PageUp;
            public Icon m_PageDown;
        }

        /// <summary>
        /// Numpad digits, operators, Num Lock and Enter sit together here, separate from the
        /// top-row digits in NumericKeys.
        /// </summary>
        [Serializable]
        private struct NumpadKeys
        {
            public Icon m_Num1;
            public Icon m_Num2;
            public Icon m_Num3;
            public Icon m_Num4;
            public Icon m_Num5;
            public Icon m_Num6;
            public Icon m_Num7;
            public Icon m_Num8;
            public Icon m_Num9;
            public Icon m_Num0;
            public Icon m_NumPeriod;
            public Icon m_NumLock;
            public Icon m_NumDivide;
            public Icon m_NumMultiply;
            public Icon m_NumSubtract;
            public Icon m_NumPlus;
            public Icon m_NumEnter;
        }

        [Serializable]
        private struct OtherKeys
        {
            public Icon m_PrintScreen;
            public Icon m_ScrollLock;
            public Icon m_Pause;
        }
    }
}
