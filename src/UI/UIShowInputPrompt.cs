/*
 * Shows input prompts for a set of actions while a UISelectable is selected. Selection changes
 * call Sync, which adds the actions to the IInputPromptManager with this component as owner when
 * selected, and removes everything owned by this component otherwise. Deactivation also removes
 * them, so prompts are not left behind when the component deactivates.
 */
using Scaffold.Input;
using Scaffold.InputUI;
using UnityEngine;

namespace Scaffold.UI
{
    /// <summary>
    /// Sets Input Prompts associated with this <see cref="UISelectable"/>.
    /// </summary>
    internal sealed class UIShowInputPrompt : LifecycleBehaviour
    {
        /************************************************************************************************************************/

        [SerializeField]
        private InputActionRef[] m_Actions = new InputActionRef[0];
        [SerializeField]
        private UISelectable m_Selectable;

        /// <summary>
        /// Service handle. Sync reaches the manager through Ref with ?., so a missing manager makes
        /// Sync do nothing.
        /// </summary>
        private ServiceRef<IInputPromptManager> m_InputPromptManager;

        /************************************************************************************************************************/

        protected override void OnStart()
        {
            base.OnStart();
            if (m_Selectable == null)
                m_Selectable = GetComponent<UISelectable>();
        }


        protected override void OnActivated()
        {
            base.OnActivated();
            if (m_Selectable != null)
                m_Selectable.IsSelectedChanged += Selectable_IsSelectedChanged;

            // Covers a selectable that is already selected at activation, which the handler just
            // added would not report.
            if (m_Selectable.Ref()?.IsSelected is true)
                Sync(true);
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            if (m_Selectable != null)
                m_Selectable.IsSelectedChanged -= Selectable_IsSelectedChanged;
            // Runs whatever the selection state is, and RemoveAll removes whatever this component
            // had added.
            Sync(false);
        }

        /************************************************************************************************************************/

        private void Sync(bool isSelected)
        {
            // With no actions configured, neither Add nor RemoveAll is called.
            if (m_Actions.Length == 0) return;

            if (isSelected)
                m_InputPromptManager.Ref?.Add(m_Actions, this);
            else
                m_InputPromptManager.Ref?.RemoveAll(this);
        }

        /************************************************************************************************************************/

        private void Selectable_IsSelectedChanged(UISelectable selectable, bool isSelected, UISelectable.SelectionTypes selectionType)
        {
            Sync(isSelected);
        }

        /************************************************************************************************************************/
    }
}
