using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Scaffold.UI
{
    /// <summary>
    /// Reports the UGUI Slider's value changes with the value before each one and whether the
    /// pointer is dragging it; when a drag ends, the change over the whole drag is reported once more.
    /// </summary>
    public class UISlider : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public delegate void ValueChangedDelegate(UISlider slider, float value, float oldValue, bool isDragging);

        public event ValueChangedDelegate ValueChanged;

        [SerializeField]
        private Slider m_Slider;

        private float m_Value;
        private float m_DragStartValue;
        private bool m_IsDragging;
        private bool m_Notify = true;

        protected void Awake()
        {
            if (m_Slider == null)
                m_Slider = GetComponent<Slider>();
            m_Value = m_Slider.value;
            m_Slider.onValueChanged.AddListener(Slider_ValueChanged);
        }

        /// <summary>
        /// Sets the slider's range; a value clamped into it is reported only when notify is set.
        /// </summary>
        public void SetRange(float min, float max, bool notify = true) => Change(() => { m_Slider.minValue = min; m_Slider.maxValue = max; }, notify);

        public void SetValue(float value, bool notify = true) => Change(() => m_Slider.value = value, notify);

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            m_IsDragging = true;
            m_DragStartValue = m_Value;
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            m_IsDragging = false;
            if (m_Value != m_DragStartValue)
                ValueChanged?.Invoke(this, m_Value, m_DragStartValue, false);
        }

        private void Change(Action change, bool notify)
        {
            m_Notify = notify;
            change();
            m_Notify = true;
        }

        private void Slider_ValueChanged(float value)
        {
            float oldValue = m_Value;
            m_Value = value;
            if (m_Notify)
                ValueChanged?.Invoke(this, value, oldValue, m_IsDragging);
        }
    }
}
