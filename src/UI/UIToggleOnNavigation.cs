/*
 * Turns a UIToggleable on whenever the UISelectable on the same GameObject is navigated to. Both
 * components are looked up on this GameObject in OnStart. The NavigatedTo handler is added on
 * activation and removed on deactivation.
 */
using UnityEngine;

namespace Scaffold.UI
{
    /// <summary>
    /// Toggles <see cref="UIToggleable"/> when this <see cref="UISelectable"/> is navigated to.
    /// </summary>
    public class UIToggleOnNavigation : LifecycleBehaviour
    {
        /************************************************************************************************************************/

        private UISelectable m_Selectable;
        /// <summary>
        /// Both fields are set only in OnStart, with no inspector override, and each stays null if
        /// its component is missing.
        /// </summary>
        private UIToggleable m_Toggle;

        /************************************************************************************************************************/

        protected override void OnStart()
        {
            base.OnStart();
            m_Selectable = GetComponent<UISelectable>();
            m_Toggle = GetComponent<UIToggleable>();
        }

        /************************************************************************************************************************/

        protected override void OnActivated()
        {
            base.OnActivated();
            if (m_Selectable != null)
                m_Selectable.NavigatedTo += Selectable_NavigatedTo;
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            if (m_Selectable != null)
                m_Selectable.NavigatedTo -= Selectable_NavigatedTo;
        }

        /************************************************************************************************************************/

        private void Selectable_NavigatedTo(UISelectable selectable)
        {
            // Only ever turns the toggle on, so navigating away leaves it on. A missing toggle
            // makes this do nothing.
            m_Toggle.Ref()?.SetIsToggled(true);
        }

        /************************************************************************************************************************/
    }
}
