/*
 * Registers a custom mouse cursor with the input manager while the pointer is over this UI
 * element. Pointer enter registers and pointer exit unregisters, through EventSystem handler
 * interfaces implemented explicitly. Deactivation also unregisters, so the cursor is released when
 * the element deactivates while hovered. A shared m_IsRegistered flag means repeated enters or
 * exits do nothing beyond the first.
 */
using Scaffold.Input;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Scaffold.UI
{
    /// <summary>
    /// Registers a mouse cursor when the mouse hovers over this UI GameObject to change how the mouse cursor before User Input is enabled.
    /// </summary>
    internal sealed class UIMouseCursorOnHover : LifecycleBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        /************************************************************************************************************************/

        [SerializeField, Min(0)]
        private int m_Priority;
        [SerializeField]
        private Texture2D m_Sprite;
        [SerializeField]
        private Vector2 m_HotSpot;

        /// <summary>
        /// True from Register until Unregister. It is set even when no IInputManager was found, so
        /// the next Unregister still looks the service up again.
        /// </summary>
        private bool m_IsRegistered;

        /************************************************************************************************************************/

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            Unregister();
        }

        /************************************************************************************************************************/

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            Register();
        }


        /************************************************************************************************************************/

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            Unregister();
        }

        /************************************************************************************************************************/

        private void Register()
        {
            if (m_IsRegistered)
                return;
            // Registered with this component as the key. Priority, texture and hotspot come from
            // the inspector fields.
            Services.Get<IInputManager>()?.RegisterMouseCursor(this, m_Priority, m_Sprite, m_HotSpot);
            m_IsRegistered = true;
        }

        private void Unregister()
        {
            if (!m_IsRegistered)
                return;
            Services.Get<IInputManager>()?.UnregisterMouseCursor(this);
            m_IsRegistered = false;
        }

        /************************************************************************************************************************/
    }
}
