// Stand-in for the Unity engine, not the engine: UnityEngine.UI Graphic (its colour cross-fade
// steps with the frames), Image, LayoutElement and Slider (UGUI); nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract partial class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;
        private Coroutine m_Fade;

        public virtual Color color
        {
            get => m_Color;
            set
            {
                if (m_Color != value)
                {
                    m_Color = value;
                    SetVerticesDirty();
                }
            }
        }

        public virtual bool raycastTarget
        {
            get => m_RaycastTarget;
            set => m_RaycastTarget = value;
        }

        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>();

        /// <summary>
        /// Fades the renderer's colour (a tint over color) to the target's alpha and/or RGB over
        /// the duration; an inactive object takes the end colour at once.
        /// </summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            var renderer = canvasRenderer;
            var from = renderer.GetColor();
            if (!useRGB && !useAlpha)
            {
                return;
            }
            var to = new Color(useRGB ? targetColor.r : from.r, useRGB ? targetColor.g : from.g, useRGB ? targetColor.b : from.b, useAlpha ? targetColor.a : from.a);
            if (m_Fade != null)
            {
                StopCoroutine(m_Fade);
            }
            m_Fade = null;
            if (duration <= 0f || !gameObject.activeInHierarchy)
            {
                renderer.SetColor(to);
                return;
            }
            m_Fade = StartCoroutine(Fade(renderer, from, to, duration, ignoreTimeScale));
        }

        private System.Collections.IEnumerator Fade(CanvasRenderer renderer, Color from, Color to, float duration, bool ignoreTimeScale)
        {
            for (float elapsed = 0f; elapsed < duration; elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime)
            {
                renderer.SetColor(Color.LerpUnclamped(from, to, elapsed / duration));
                yield return null;
            }
            renderer.SetColor(to);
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
        /// Clamped to 0..1; a change marks the vertices dirty.
        /// </summary>
        public float fillAmount
        {
            get => m_FillAmount;
            set
            {
                value = Mathf.Clamp01(value);
                if (m_FillAmount != value)
                {
                    m_FillAmount = value;
                    SetVerticesDirty();
                }
            }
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
        /// Changing the range clamps the value into it, as setting the value does.
        /// </summary>
        public float minValue
        {
            get => m_MinValue;
            set
            {
                m_MinValue = value;
                this.value = m_Value;
            }
        }

        public float maxValue
        {
            get => m_MaxValue;
            set
            {
                m_MaxValue = value;
                this.value = m_Value;
            }
        }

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
