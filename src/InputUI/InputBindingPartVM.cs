/*
 * Renders one binding part of an action: its normal or pressed icon, an overlay icon and, for hold
 * bindings, a hold icon with a fill bar. SetContext stores the part and listens to the part's
 * parent action. The started, performed and cancelled callbacks update the pressed and held flags
 * and call Sync, which sets the sprites and visibility from those flags. LateUpdate fills the bar
 * each frame from the action's timeout completion while a hold interaction is in progress.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Interactions;
using UnityEngine.UI;

namespace Scaffold.InputUI
{
    public class InputBindingPartVM : LifecycleBehaviour
    {
        #region Inspector

        [SerializeField] private Image m_BindingIcon;
        [SerializeField] private Image m_OverlayIcon;
        [SerializeField] private Image m_HoldIcon;
        [SerializeField] private Image m_HoldProgress;

        #endregion // Inspector

        #region Fields

        private UIBindingInfo.Part m_Part;
        private LayoutElement m_LayoutElement;
        private bool m_IsBeingHeld;
        private bool m_IsPerforming;

        #endregion // Fields

        #region LifecycleBehaviour

        protected override void OnActivated()
        {
            base.OnActivated();
            m_LayoutElement = GetComponent<LayoutElement>();
            Sync();
        }

        protected void LateUpdate()
        {
            // When no hold is in progress, or there is no parent action, the bar is empty;
            // otherwise it follows the completion fraction, which is 0 at the start and 1 when the
            // hold completes.
            float holdProgress = (m_IsBeingHeld ? m_Part.Parent?.Action.Action?.GetTimeoutCompletionPercentage() ?? 0 : 0);
            m_HoldProgress.SetFillAmount(holdProgress);
        }

        protected override void OnDestroyed()
        {
            base.OnDestroyed();
            m_Part.Parent?.Action.UnregisterListeners(Action_Started, Action_Performed, Action_Cancelled);
            var bindingIcon = m_BindingIcon?.Ref();
            if (bindingIcon == null)
                return;
            bindingIcon.GetRT();
        }

        #endregion // LifecycleBehaviour

        public UIBindingInfo.Part Context { get { return m_Part; } }

        public void SetContext(UIBindingInfo.Part part)
        {
            // Listeners are swapped only when the action changes; a new part of the same action
            // keeps the listeners and the pressed state, and shows the new part's icons.
            if (m_Part.Parent?.Action.Action != part.Parent?.Action.Action)
            {
                m_Part.Parent?.Action.UnregisterListeners(Action_Started, Action_Performed, Action_Cancelled);
                m_Part = part;
                m_IsBeingHeld = false;
                m_IsPerforming = false;
                m_Part.Parent?.Action.RegisterListeners(Action_Started, Action_Performed, Action_Cancelled);
                Sync();
            }
            else
            {
                m_Part = part;
                Sync();
            }
        }

        private void Action_Started(InputAction.CallbackContext context)
        {
            m_IsPerforming = false;
            if (m_HoldProgress != null)
            {
                // The hold bar is driven only when the interaction that started the action is a
                // HoldInteraction; any other interaction leaves it unfilled.
                m_IsBeingHeld = context.interaction is HoldInteraction;
                m_HoldProgress.SetFillAmount(0);
            }
            Sync();
        }

        private void Action_Performed(InputAction.CallbackContext context)
        {
            m_BindingIcon.SetSprite(m_Part.PerformingIcon);
            if (m_IsBeingHeld)
                m_HoldProgress.SetFillAmount(1);
            if (!m_IsPerforming)
            {
                m_IsPerforming = true;
            }
            Sync();
        }

        private void Action_Cancelled(InputAction.CallbackContext context)
        {
            m_BindingIcon.SetSprite(m_Part.Icon);
            m_IsPerforming = false;
            m_IsBeingHeld = false;
            m_HoldProgress.SetFillAmount(0);
            Sync();
        }

        private void Sync()
        {
            // The pressed sprite is used between performed and cancelled; otherwise the normal
            // icon is shown.
            m_BindingIcon.SetSprite(m_IsPerforming ? m_Part.PerformingIcon : m_Part.Icon);
            m_OverlayIcon.SetSprite(m_Part.OverlayIcon);

            // The hold icon and bar show only for hold parts, and images whose part has no sprite
            // are hidden.
            m_HoldIcon?.Ref()?.gameObject.SetActive(m_Part.IsHold);
            m_HoldProgress?.Ref()?.gameObject.SetActive(m_Part.IsHold);
            m_BindingIcon?.Ref()?.gameObject.SetActive(m_Part.Icon != null);
            m_OverlayIcon?.Ref()?.gameObject.SetActive(m_Part.OverlayIcon != null);

            // The width is derived from the height and the icon's aspect ratio: for a preferred
            // height of 40 and an icon 64 wide by 32 high, the width becomes 40 / 32 * 64 = 80. A
            // height of zero or less leaves the width alone.
            if (m_LayoutElement != null && m_LayoutElement.preferredHeight > 0)
            {
                // Prevent stretching and distortion of aspect ratio due to parent scaling.
                m_LayoutElement.preferredWidth = m_LayoutElement.preferredHeight / m_BindingIcon.preferredHeight * m_BindingIcon.preferredWidth;
            }
        }
    }
}
