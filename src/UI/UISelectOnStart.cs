/*
 * Selects a UISelectable either once in OnStart or on every activation, as chosen by m_Mode. The
 * control comes from the field or, if unset, from this GameObject in OnStart.
 */
using UnityEngine;

namespace Scaffold.UI
{
    /// <summary>
    /// Selects a control when this object starts or gets activated.
    /// </summary>
    internal sealed class UISelectOnStart : LifecycleBehaviour
    {
        /************************************************************************************************************************/

        [SerializeField]
        private UISelectable m_Control;
        /// <summary>
        /// Defaults to SelectOnActivate, the first enum value.
        /// </summary>
        [SerializeField]
        private Modes m_Mode;

        private enum Modes
        {
            SelectOnActivate,
            SelectOnStart,
        }

        /************************************************************************************************************************/

        protected override void OnStart()
        {
            base.OnStart();
            if (m_Control == null)
                m_Control = GetComponent<UISelectable>();

            // Selection on start reports SelectionTypes.None, while selection on activation
            // reports Initial. Listeners that branch on the type, such as UIAudio or
            // UIScrollToOnSelect, therefore react differently to the two modes.
            if (m_Mode == Modes.SelectOnStart && m_Control != null)
                SelectionHelper.SetSelected(m_Control.gameObject, UISelectable.SelectionTypes.None, false, false);
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            if (m_Mode == Modes.SelectOnActivate && m_Control != null)
                SelectionHelper.SetSelected(m_Control.gameObject, UISelectable.SelectionTypes.Initial, false, true);
        }

        /************************************************************************************************************************/
    }
}
