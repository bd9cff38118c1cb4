// Stand-in for the Unity engine, not the engine: UnityEngine.UI Graphic, Image, LayoutElement and
// Slider (UGUI); nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color
        {
            get => m_Color;
            set => m_Color = value;
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        /// <summary>
        /// Clamped to 0..1.
        /// </summary>
        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }

        /// <summary>
        /// The sprite's size in pixels, 0 without a sprite.
        /// </summary>
        public virtual float preferredWidth => m_Sprite == null ? 0f : m_Sprite.rect.width;

        public virtual float preferredHeight => m_Sprite == null ? 0f : m_Sprite.rect.height;
    }

    public class LayoutElement : UIBehaviour
    {
        public virtual float preferredWidth { get; set; } = -1f;

        public virtual float preferredHeight { get; set; } = -1f;
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged => m_OnValueChanged;

        /// <summary>
        /// Clamped to minValue..maxValue; a change is sent to onValueChanged.
        /// </summary>
        public float value
        {
            get => m_Value;
            set
            {
                float old = m_Value;
                m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (m_Value != old)
                {
                    m_OnValueChanged.Invoke(m_Value);
                }
            }
        }
    }
}
