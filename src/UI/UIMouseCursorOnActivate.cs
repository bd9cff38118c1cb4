/*
 * Keeps a custom mouse cursor registered with the input manager for as long as this component is
 * active. Register and Unregister share the m_IsRegistered flag, so repeated activation or
 * deactivation calls do nothing beyond the first. The input manager is looked up from Services on
 * each call.
 */
using Scaffold.Input;
using UnityEngine;

namespace Scaffold.UI
{
    /// <summary>
    /// Registers a mouse cursor when the UI is activated to change how the mouse cursor before User Input is enabled.
    /// </summary>
    internal sealed class UIMouseCursorOnActivate : LifecycleBehaviour
    {
        /************************************************************************************************************************/

        [SerializeField, Min(0)]
        private int m_Priority;
        [SerializeField]
        private Texture2D m_Sprite;
        [SerializeField]
        private Vector2 m_HotSpot;

        /// <summary>
        /// True after Register and false after Unregister, whether or not an IInputManager was
        /// found when the call ran.
        /// </summary>
        private bool m_IsRegistered;

        /************************************************************************************************************************/

        protected override void OnActivated()
        {
            base.OnActivated();
            Register();
        }

        /************************************************************************************************************************/

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            Unregister();
        }

        /************************************************************************************************************************/

        private void Register()
        {
            if (m_IsRegistered)
                return;
            // This component is the registration key. Unregister passes the same instance to
            // remove this entry.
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
