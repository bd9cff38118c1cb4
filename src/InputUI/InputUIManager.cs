/*
 * Registers itself as the IInputUIManager service and turns an action's binding data into UI
 * binding info: for each binding part on a gamepad, keyboard or mouse, it looks up normal, pressed
 * and overlay sprites in the icon set of the chosen theme. The theme comes from the caller's id or
 * the current one. The gamepad icon set comes from the configured gamepad type or, under Detect,
 * from the class of the current gamepad. Changing the theme or the gamepad type raises
 * IconsChanged so that views rebuild their icons, and a console variable lets the gamepad type be
 * read and set at runtime.
 */
using Scaffold.Console;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.DualShock;
using UnityEngine.InputSystem.Switch;
using UnityEngine.InputSystem.XInput;

namespace Scaffold.InputUI
{
    [AddComponentMenu("Scaffold/Input/Input UI Manager")]
    internal sealed class InputUIManager : MonoBehaviour, IInputUIManager
    {
        #region Serialized Fields

        /// <summary>
        /// Icon packs indexed by theme id; each pack supplies keyboard, mouse and per-brand gamepad
        /// icon sets.
        /// </summary>
        [SerializeField] private InputIconPack[] m_Themes = new InputIconPack[0];
        [SerializeField] private int m_ThemeId;
        [SerializeField] private GamepadTypes m_GamepadId;

        #endregion // Serialized Fields

        #region Fields

        private Sprite m_HoldIcon;

        #endregion // Fields

        #region MonoBehaviour

        private void Awake()
        {
            // Register self as a service
            Services.Register<IInputUIManager>(this);
        }

        private void Start()
        {
            RegisterCVars();
        }

        private void OnDestroy()
        {
            Services.Unregister<IInputUIManager>(this);
            UnregisterCVars();
        }

        #endregion // MonoBehaviour

        #region IInputUIManager

        public int NumThemes { get { return m_Themes.Length; } }
        public int ThemeId
        {
            get { return m_ThemeId; }
            set
            {
                // Out-of-range ids are clamped: with three themes, 7 becomes 2 and -4 becomes 0.
                // The event fires only when the stored id actually changes.
                value = Mathf.Clamp(value, 0, m_Themes.Length - 1);
                if (m_ThemeId != value)
                {
                    m_ThemeId = value;
                    IconsChanged?.Invoke();
                }
            }
        }
        public bool SupportsGamepadType { get { return true; } }
        public GamepadTypes GamepadType
        {
            get
            {
                return m_GamepadId;
            }
            set
            {
                if (m_GamepadId != value)
                {
                    m_GamepadId = value;
                    IconsChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// Fetches binding info from the input manager service, and returns null when that service
        /// is missing or gives no info for the action and part.
        /// </summary>
        public UIBindingInfo GetUIBindingInfo(Scaffold.Input.InputActionRef action, int themeId = -1, string partId = null)
        {
            Scaffold.Input.IInputManager inputManager = Services.Get<Scaffold.Input.IInputManager>(false);
            Scaffold.Input.BindingInfo bindingInfo = inputManager?.GetBindingInfo(action, partId);
            if (bindingInfo == null)
                return null;

            return GetUIBindingInfo(action, bindingInfo, themeId);
        }

        /// <summary>
        /// Each part is matched against the gamepad, keyboard and mouse layouts, including layouts
        /// derived from them, and must have both a device and a path. A part on any other device
        /// adds nothing, so the result can hold fewer parts than the binding info. The icon sets
        /// are resolved once before the loop, and a null set skips its device.
        /// </summary>
        public UIBindingInfo GetUIBindingInfo(Scaffold.Input.InputActionRef action, Scaffold.Input.BindingInfo bindingInfo, int themeId = -1)
        {
            if (bindingInfo == null)
                return null;

            UIBindingInfo info = new UIBindingInfo(action);

            KeyboardIcons keyboardIcons = GetKeyboardIcons(themeId);
            MouseIcons mouseIcons = GetMouseIcons(themeId);
            GamepadIcons gamepadIcons = GetGamepadIcons(themeId);

            for (int i = 0; i < bindingInfo.NumParts; ++i)
            {
                Scaffold.Input.BindingInfo.Part bindingPart = bindingInfo.GetPart(i);
                if (gamepadIcons != null && !string.IsNullOrEmpty(bindingPart.Device) && !string.IsNullOrEmpty(bindingPart.Path) && InputSystem.IsFirstLayoutBasedOnSecond(bindingPart.Device, "Gamepad"))
                {
                    Sprite icon = gamepadIcons.Ref()?.GetBindingIcon(bindingPart.Path, false);
                    Sprite performingIcon = gamepadIcons.Ref()?.GetBindingIcon(bindingPart.Path, true);
                    Sprite overlayIcon = gamepadIcons.GetBindingOverlayIcon(bindingPart.Path);

                    // The binding's label and hold flag are copied unchanged; only the sprites
                    // come from the icon set.
                    info.AddPart(bindingPart.Label, icon, performingIcon, overlayIcon, bindingPart.IsHold);
                }

                if (keyboardIcons != null && !string.IsNullOrEmpty(bindingPart.Device) && !string.IsNullOrEmpty(bindingPart.Path) && InputSystem.IsFirstLayoutBasedOnSecond(bindingPart.Device, "Keyboard"))
                {
                    Sprite icon = keyboardIcons.GetBindingIcon(bindingPart.Path, false);
                    Sprite performingIcon = keyboardIcons.GetBindingIcon(bindingPart.Path, true);
                    Sprite overlayIcon = keyboardIcons.GetBindingOverlayIcon(bindingPart.Path);

                    info.AddPart(bindingPart.Label, icon, performingIcon, overlayIcon, bindingPart.IsHold);
                }

                if (mouseIcons != null && !string.IsNullOrEmpty(bindingPart.Device) && !string.IsNullOrEmpty(bindingPart.Path) && InputSystem.IsFirstLayoutBasedOnSecond(bindingPart.Device, "Mouse"))
                {
                    Sprite icon = mouseIcons.GetBindingIcon(bindingPart.Path, false);
                    Sprite performingIcon = mouseIcons.GetBindingIcon(bindingPart.Path, true);
                    Sprite overlayIcon = mouseIcons.GetBindingOverlayIcon(bindingPart.Path);

                    info.AddPart(bindingPart.Label, icon, performingIcon, overlayIcon, bindingPart.IsHold);
                }
            }

            return info;
        }

        public event System.Action IconsChanged;

        #endregion // IInputUIManager

        #region Cheats and CVars

        private void RegisterCVars()
        {
            ICVarManager cvarManager = Services.Get<ICVarManager>(false);
            if (cvarManager != null)
            {
                // The getter and setter go through GamepadType, so setting the variable also
                // raises IconsChanged. The parse is given Detect as its fallback, and the allowed
                // names come from the enum, sorted by value.
                cvarManager.Register(new EnumCVar(
                    "input_gamepad_type",
                    this,
                    "Gamepad prompt type",
                    () => GamepadType.ToString(),
                    (value) => GamepadType = EnumHelper.Parse(value, GamepadTypes.Detect),
                    EnumHelper.GetNames<GamepadTypes>(EnumHelper.SortModes.Value)
                ));
            }
        }

        private void UnregisterCVars()
        {
            ICVarManager cvarManager = Services.Get<ICVarManager>(false);
            if (cvarManager != null)
            {
                cvarManager.UnregisterAll(this);
            }
        }

        /// <summary>
        /// Gets the name of the given map.
        /// </summary>
        static private string ToName(InputActionMap map)
        {
            return map?.name ?? "<null>";
        }

        /// <summary>
        /// Gets the name of all the given maps.
        /// </summary>
        static private string ToName(string separator, InputActionMap[] maps)
        {
            if (maps == null)
                return "<none>";
            return string.Join(separator, System.Linq.Enumerable.Select(maps, new System.Func<InputActionMap, string>(ToName)));
        }

        #endregion // Cheats and CVars

        #region Helpers

        /// <summary>
        /// Any id outside the theme array, such as the default -1, falls back to the manager's
        /// current theme.
        /// </summary>
        private int GetThemeId(int themeId)
        {
            if (themeId >= 0 && themeId < m_Themes.Length)
                return themeId;
            return m_ThemeId;
        }

        private GamepadTypes GetGamepadId(Gamepad gamepad)
        {
            if (m_GamepadId == GamepadTypes.Detect)
            {
                // DualSense is tested before DualShock because the Input System's DualSense class
                // derives from DualShockGamepad; in the reverse order, a DualSense would resolve
                // to PS4. A null or unrecognised gamepad gives Generic.
                return gamepad switch
                {
                    XInputController => GamepadTypes.Xbox,
                    DualSenseGamepadHID => GamepadTypes.PS5,
                    DualShockGamepad => GamepadTypes.PS4,
                    SwitchProControllerHID => GamepadTypes.Switch,
                    _ => GamepadTypes.Generic,
                };
            }

            return m_GamepadId;
        }

        private KeyboardIcons GetKeyboardIcons(int themeId)
        {
            themeId = GetThemeId(themeId);
            // ElementAtOrDefault yields null when the fallback theme id is itself out of range,
            // and the icon set is then null.
            return System.Linq.Enumerable.ElementAtOrDefault(m_Themes, themeId)?.Keyboard;
        }

        private MouseIcons GetMouseIcons(int themeId)
        {
            themeId = GetThemeId(themeId);
            return System.Linq.Enumerable.ElementAtOrDefault(m_Themes, themeId)?.Mouse;
        }

        /// <summary>
        /// Reads Gamepad.current at call time, so under Detect the chosen icons follow whichever
        /// gamepad is current when the binding info is built.
        /// </summary>
        private GamepadIcons GetGamepadIcons(int themeId)
        {
            themeId = GetThemeId(themeId);
            InputIconPack theme = System.Linq.Enumerable.ElementAtOrDefault(m_Themes, themeId);
            Gamepad gamepad = Gamepad.current;
            GamepadTypes gamepadType = GetGamepadId(gamepad);

            switch (gamepadType)
            {
                case GamepadTypes.Xbox:
                    return theme?.Xbox;

                case GamepadTypes.PS4:
                    return theme?.DualShock;

                case GamepadTypes.PS5:
                    return theme?.DualSense;

                case GamepadTypes.Switch:
                    return theme?.Switch;

                default:
                    return theme?.Gamepad;
            }
        }

        #endregion // Helpers
    }
}
