/*
 * Maps mouse binding IDs to icons in the same way as the keyboard asset: GetBindingIcon matches
 * the exact string and passes the Icon and pressed flag to the inherited GetIcon.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace Scaffold.InputUI
{
    [CreateAssetMenu(menuName = "Scaffold/Input UI/Mouse Icons")]
    public class MouseIcons : BaseInputIcons
    {
        /// <summary>
        /// m_All serves the "delta" binding, not a button.
        /// </summary>
        [SerializeField]
        private Icon m_All;

        [SerializeField]
        private Icon m_Left;

        [SerializeField]
        private Icon m_Right;

        [SerializeField]
        private Icon m_Middle;

        [SerializeField]
        private Icon m_Back;

        [SerializeField]
        private Icon m_Forward;

        [SerializeField]
        private Icon m_Wheel;

        public override Sprite GetBindingIcon(string bindingID, bool isPressed)
        {
            switch (bindingID)
            {
                case "leftButton":
                    return GetIcon(m_Left, isPressed);
                case "rightButton":
                    return GetIcon(m_Right, isPressed);
                case "middleButton":
                    return GetIcon(m_Middle, isPressed);
                case "backButton":
                    return GetIcon(m_Back, isPressed);
                case "forwardButton":
                    return GetIcon(m_Forward, isPressed);
                // Only the "scroll/y" path matches, so "scroll" or "scroll/x" log a warning and
                // return null.
                case "scroll/y":
                    return GetIcon(m_Wheel, isPressed);
                case "delta":
                    return GetIcon(m_All, isPressed);
                default:
                    Log.Warning($"Unknown input: {bindingID}");
                    return null;
            }
        }

        /// <summary>
        /// Returns null for every ID without logging.
        /// </summary>
        public override Sprite GetBindingOverlayIcon(string bindingID)
        {
            return null;
        }
    }
}
