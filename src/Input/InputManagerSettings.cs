/*
 * Settings asset holding the action assets, the action layers and six scheme entries, each with a
 * supported flag, a control scheme reference and an action reference that identifies the scheme.
 * Schemes yields the supported schemes in a fixed order, and GetSchemeInfo maps a scheme to its
 * entry. The scheme action map, control scheme and action lookups all iterate Schemes through
 * GetSchemeInfo, so unsupported schemes are invisible to them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Scaffold.Input
{
    [CreateAssetMenu(menuName = "Scaffold/Input/Input Manager Settings")]
    internal sealed class InputManagerSettings : ScriptableObject
    {
        [SerializeField] private List<InputActionAsset> m_ActionAssets;

        [SerializeField] private InputActionMapRef m_SchemeMap;

        [System.Serializable]
        public struct SchemeInfo
        {
            public bool m_IsSupported;

            public InputSchemeRef m_InputScheme;
            public InputActionRef m_InputAction;
        }

        [SerializeField] private SchemeInfo m_MouseAndKeyboardScheme;
        [SerializeField] private SchemeInfo m_GamepadScheme;
        [SerializeField] private SchemeInfo m_JoystickScheme;
        [SerializeField] private SchemeInfo m_TouchScheme;

        [SerializeField] private SchemeInfo m_MouseScheme;
        /// <summary>
        /// Returns the stored action even when the mouse scheme isn't marked supported; Keyboard
        /// below behaves the same.
        /// </summary>
        public InputActionRef Mouse => m_MouseScheme.m_InputAction;

        [SerializeField] private SchemeInfo m_KeyboardScheme;
        public InputActionRef Keyboard => m_KeyboardScheme.m_InputAction;

        [SerializeField] private List<InputActionLayer> m_Layers;
        public IEnumerable<InputActionLayer> Layers => m_Layers;

        /// <summary>
        /// IndexOf gives -1 for a layer not in the list, and GetLayerByIndex gives null for any
        /// out-of-range index, so -1 round-trips to null.
        /// </summary>
        public int GetLayerIndex(InputActionLayer layer) => m_Layers.IndexOf(layer);
        public InputActionLayer GetLayerByIndex(int index) => m_Layers.ElementAtOrDefault(index);

        public IEnumerable<InputActionAsset> ActionAssets => m_ActionAssets.Where(asset => asset != null);
        public IEnumerable<InputActionMap> ActionMaps => ActionAssets.SelectMany(asset => asset.actionMaps);

        public IEnumerable<InputActionMap> GetSchemeActionMaps() => Schemes.Select(s =>
        {
            var schemeInfo = GetSchemeInfo(s);
            // Schemes whose action resolves to null drop out. Distinct collapses schemes whose
            // actions share one map, e.g. mouse and keyboard actions in the same map yield that
            // map once.
            return schemeInfo.m_InputAction.Action?.actionMap;
        }).Where(a => a != null).Distinct();

        public IEnumerable<Schemes> Schemes
        {
            get
            {
                if (m_MouseAndKeyboardScheme.m_IsSupported) { yield return Input.Schemes.KeyboardAndMouse; }
                if (m_GamepadScheme.m_IsSupported) { yield return Input.Schemes.Gamepad; }
                if (m_JoystickScheme.m_IsSupported) { yield return Input.Schemes.Joystick; }
                if (m_TouchScheme.m_IsSupported) { yield return Input.Schemes.Touch; }
                if (m_MouseScheme.m_IsSupported) { yield return Input.Schemes.Mouse; }
                if (m_KeyboardScheme.m_IsSupported) { yield return Input.Schemes.Keyboard; }
            }
        }

        public SchemeInfo GetSchemeInfo(Schemes scheme)
        {
            switch (scheme)
            {
                case Input.Schemes.KeyboardAndMouse: return m_MouseAndKeyboardScheme;
                case Input.Schemes.Gamepad: return m_GamepadScheme;
                case Input.Schemes.Joystick: return m_JoystickScheme;
                case Input.Schemes.Touch: return m_TouchScheme;
                case Input.Schemes.Mouse: return m_MouseScheme;
                case Input.Schemes.Keyboard: return m_KeyboardScheme;
                // Any other value, including None, yields a default-valued entry whose supported
                // flag is false.
                default: return new SchemeInfo();
            }
        }
        public IEnumerable<InputControlScheme> GetSupportedInputControlSchemes() => Schemes.Select(s =>
        {
            var schemeInfo = GetSchemeInfo(s);
            // Unlike GetSchemeActionMaps, nothing is filtered here, so a supported scheme with no
            // control scheme set still contributes whatever its reference returns.
            return schemeInfo.m_InputScheme.Scheme;
        }).Distinct();

        public bool TryGetSchemeByAction(InputAction action, out Schemes scheme)
        {
            foreach (var s in Schemes)
            {
                var schemeInfo = GetSchemeInfo(s);
                // The first match in Schemes order wins, so KeyboardAndMouse is found before Mouse
                // or Keyboard if they share an action. A null action matches a supported scheme
                // whose action resolves to null.
                if (schemeInfo.m_InputAction.Action == action)
                {
                    scheme = s;
                    return true;
                }
            }

            scheme = Input.Schemes.None;
            return false;
        }
    }
}
