/*
 * Sets a UIToggleable's state when this GameObject is selected or deselected through the
 * EventSystem's ISelectHandler and IDeselectHandler. Each event maps to a configured ToggleStates
 * value, which SyncToggle applies to the toggle found on this GameObject in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Scaffold.UI
{
    /// <summary>
    /// Toggles <see cref="UIToggleable"/> when this GameObject is selected.
    /// </summary>
    public class UIToggleOnSelect : MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        /************************************************************************************************************************/

        [SerializeField]
        private ToggleStates m_SelectedState = ToggleStates.On;
        /// <summary>
        /// Defaults to NoChange, the first enum value, so by default deselecting leaves the toggle
        /// as it was.
        /// </summary>
        [SerializeField]
        private ToggleStates m_DeselectedState;
        private UIToggleable m_Toggle;

        private enum ToggleStates
        {
            NoChange,
            Off,
            On,
        }

        /************************************************************************************************************************/

        protected void Start()
        {
            m_Toggle = GetComponent<UIToggleable>();
        }

        /************************************************************************************************************************/

        public void OnSelect(BaseEventData eventData)
        {
            SyncToggle(m_SelectedState);
        }

        public void OnDeselect(BaseEventData eventData)
        {
            SyncToggle(m_DeselectedState);
        }

        /************************************************************************************************************************/

        private void SyncToggle(ToggleStates state)
        {
            // NoChange matches no case and does nothing. A null m_Toggle, including before Start
            // has run, also makes this do nothing. Example with the defaults: selecting sets
            // IsToggled to true, and deselecting leaves it true.
            if (m_Toggle != null)
                switch (state)
                {
                    case ToggleStates.Off:
                        m_Toggle.IsToggled = false;
                        break;
                    case ToggleStates.On:
                        m_Toggle.IsToggled = true;
                        break;
                }
        }

        /************************************************************************************************************************/
    }
}
