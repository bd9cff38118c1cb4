using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Scaffold.UI
{
    /// <summary>
    /// A list of text options with a chosen index; a click or submit while interactable opens or
    /// closes the list, and choosing a value closes it.
    /// </summary>
    [RequireComponent(typeof(UIComponent))]
    public class UIDropdown : MonoBehaviour, IPointerClickHandler, ISubmitHandler
    {
        public delegate void IsOpenChangedDelegate(UIDropdown dropdown, bool isOpen);

        public delegate void ValueChangedDelegate(UIDropdown dropdown, int value);

        public event IsOpenChangedDelegate IsOpenChanged;

        public event ValueChangedDelegate ValueChanged;

        [SerializeField]
        private List<string> m_Options = new List<string>();

        [SerializeField]
        private int m_Value;

        private bool m_IsOpen;

        private UIComponent m_UIComponent;

        protected void Awake() => m_UIComponent = GetComponent<UIComponent>();

        public UIComponent UIComponent => m_UIComponent;

        /// <summary>
        /// Setting it chooses an option: a change is reported, and the list closes.
        /// </summary>
        public int Value
        {
            get => m_Value;
            set
            {
                int oldValue = m_Value;
                SetValueWithoutNotify(value);
                if (m_Value != oldValue)
                    ValueChanged?.Invoke(this, m_Value);
                IsOpen = false;
            }
        }

        public bool IsOpen
        {
            get => m_IsOpen;
            set
            {
                if (m_IsOpen != value)
                {
                    m_IsOpen = value;
                    IsOpenChanged?.Invoke(this, value);
                }
            }
        }

        public void ClearOptions() => m_Options.Clear();

        public void AddOptions(IEnumerable<string> options) => m_Options.AddRange(options);

        /// <summary>
        /// Clamps the index to the options.
        /// </summary>
        public void SetValueWithoutNotify(int value) => m_Value = Mathf.Clamp(value, 0, Mathf.Max(0, m_Options.Count - 1));

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData) => Toggle(eventData);

        void ISubmitHandler.OnSubmit(BaseEventData eventData) => Toggle(eventData);

        private void Toggle(BaseEventData eventData)
        {
            if (InteractableHelper.IsInteractable(gameObject))
            {
                IsOpen = !IsOpen;
                eventData.Use();
            }
        }
    }
}
