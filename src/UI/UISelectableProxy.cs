using UnityEngine;
using UnityEngine.EventSystems;

namespace Scaffold.UI
{
    /// <summary>
    /// A component which selects another game object upon clicking, for setting up quick UIs
    /// </summary>
    [DisallowMultipleComponent]
    public class UISelectableProxy : MonoBehaviour, IPointerDownHandler
    {
        #region Inspector Fields
        [SerializeField]
        private GameObject m_Proxy;
        #endregion

        #region Methods
        public void OnPointerDown(PointerEventData eventData)
        {
            // Does nothing when no target is set or when InteractableHelper reports the target as
            // not interactable.
            if(m_Proxy != null && InteractableHelper.IsInteractable(m_Proxy))
            {
                // Selects the target, not this object, so a click anywhere on this element routes
                // selection there.
                SelectionHelper.SetSelected(m_Proxy, UISelectable.SelectionTypes.None, false, false);
            }
        }
        #endregion
    }
}
