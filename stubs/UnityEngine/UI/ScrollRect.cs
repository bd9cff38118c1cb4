// Stand-in for the Unity engine, not the engine: UnityEngine.UI.ScrollRect and Scrollbar (UGUI).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Vertical scroll position (1 top, 0 bottom), kept in step with its scrollbar both ways.
    /// </summary>
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private Scrollbar m_VerticalScrollbar;
        private float m_VerticalNormalizedPosition = 1f;

        public Scrollbar verticalScrollbar
        {
            get => m_VerticalScrollbar;
            set
            {
                if (isActiveAndEnabled && m_VerticalScrollbar != null)
                {
                    m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
                }
                m_VerticalScrollbar = value;
                if (isActiveAndEnabled && m_VerticalScrollbar != null)
                {
                    m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
                }
            }
        }

        public float verticalNormalizedPosition
        {
            get => m_VerticalNormalizedPosition;
            set => SetVerticalNormalizedPosition(value);
        }

        protected override void OnEnable()
        {
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
            }
        }

        protected override void OnDisable()
        {
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
            }
        }

        private void SetVerticalNormalizedPosition(float value)
        {
            m_VerticalNormalizedPosition = Math.Clamp(value, 0f, 1f);
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.SetValueWithoutNotify(m_VerticalNormalizedPosition);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_Value;
        [SerializeField] private ScrollEvent m_OnValueChanged = new ScrollEvent();

        public ScrollEvent onValueChanged => m_OnValueChanged;

        /// <summary>
        /// Clamped to 0..1; a change is sent to onValueChanged.
        /// </summary>
        public float value
        {
            get => m_Value;
            set
            {
                float old = m_Value;
                SetValueWithoutNotify(value);
                if (m_Value != old)
                {
                    m_OnValueChanged.Invoke(m_Value);
                }
            }
        }

        public void SetValueWithoutNotify(float input)
        {
            m_Value = Math.Clamp(input, 0f, 1f);
        }
    }
}
