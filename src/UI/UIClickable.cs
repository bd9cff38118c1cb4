using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Scaffold.UI
{
    /// <summary>
    /// Raises Clicked, and PointerClicked or Submitted first, when the widget is clicked by the
    /// pointer or submitted while it is interactable.
    /// </summary>
    public class UIClickable : MonoBehaviour, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ClickedEvent : UnityEvent<UIClickable>
        {
        }

        [SerializeField]
        private ClickedEvent m_Clicked = new ClickedEvent();

        [SerializeField]
        private ClickedEvent m_PointerClicked = new ClickedEvent();

        [SerializeField]
        private ClickedEvent m_Submitted = new ClickedEvent();

        /// <summary>
        /// Raised on every click, whatever its source.
        /// </summary>
        public ClickedEvent Clicked => m_Clicked;

        public ClickedEvent PointerClicked => m_PointerClicked;

        public ClickedEvent Submitted => m_Submitted;

        /// <summary>
        /// Clicks without checking interactability; the source events are raised before Clicked.
        /// </summary>
        public void Click(bool isPointer = false, bool isSubmit = false)
        {
            if (isPointer)
            {
                m_PointerClicked.Invoke(this);
            }
            if (isSubmit)
            {
                m_Submitted.Invoke(this);
            }
            m_Clicked.Invoke(this);
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (InteractableHelper.IsInteractable(gameObject))
            {
                Click(isPointer: true);
                eventData.Use();
            }
        }

        void ISubmitHandler.OnSubmit(BaseEventData eventData)
        {
            if (InteractableHelper.IsInteractable(gameObject))
            {
                Click(isSubmit: true);
                eventData.Use();
            }
        }
    }
}
