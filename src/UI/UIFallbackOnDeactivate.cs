/*
 * When this GameObject deactivates while it is the current selection, moves the selection to a
 * configured fallback UIComponent, so the selection does not stay on an inactive object.
 */
using UnityEngine;

namespace Scaffold.UI
{
    /// <summary>
    /// Selects a <see cref="UIComponent"/> when this GameObject deactivates if it was the currently selected object.
    /// </summary>
    internal sealed class UIFallbackOnDeactivate : LifecycleBehaviour
    {
        /************************************************************************************************************************/

        [SerializeField]
        private UIComponent m_Fallback;

        /************************************************************************************************************************/

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            // Only this exact GameObject counts, so a selected child of it does not trigger the
            // fallback. With no fallback assigned, nothing happens.
            if (m_Fallback != null && SelectionHelper.GetSelected() == gameObject)
            {
                Log.Important($"Selecting: selectable = '{m_Fallback.GetName()}'", this, m_Fallback);
                SelectionHelper.SetSelected(m_Fallback.gameObject, UISelectable.SelectionTypes.None, false, false);
            }
        }

        /************************************************************************************************************************/
    }
}
