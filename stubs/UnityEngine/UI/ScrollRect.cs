// Stand-in for the Unity engine, not the engine: UnityEngine.UI.ScrollRect and Scrollbar (UGUI);
// no dragging or inertia.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Scroll positions (0 left or bottom, 1 right or top) computed from where the content's
    /// rect lies in the viewport's (this object's rect without a viewport) and set by moving the
    /// content; with no content the vertical one is a plain value. The vertical one is kept in step
    /// with its scrollbar both ways.
    /// </summary>
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private Scrollbar m_VerticalScrollbar;
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        private float m_VerticalNormalizedPosition = 1f;

        public RectTransform content
        {
            get => m_Content;
            set => m_Content = value;
        }

        public RectTransform viewport
        {
            get => m_Viewport;
            set => m_Viewport = value;
        }

        public bool horizontal
        {
            get => m_Horizontal;
            set => m_Horizontal = value;
        }

        public bool vertical
        {
            get => m_Vertical;
            set => m_Vertical = value;
        }

        public float horizontalNormalizedPosition
        {
            get => GetNormalizedPosition(0);
            set => SetNormalizedPosition(value, 0);
        }

        public Scrollbar verticalScrollbar
        {
            get => m_VerticalScrollbar;
            set
            {
                if (isActiveAndEnabled)
                {
                    OnDisable();
                }
                m_VerticalScrollbar = value;
                if (isActiveAndEnabled)
                {
                    OnEnable();
                }
            }
        }

        public float verticalNormalizedPosition
        {
            get => m_Content == null ? m_VerticalNormalizedPosition : GetNormalizedPosition(1);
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

        /// <summary>
        /// Unity's ScrollRect also updates its scrollbars from the content's position every
        /// LateUpdate. Here the scrollbar follows only values that pass through this method, so
        /// moving the content directly leaves the scrollbar's value behind.
        /// </summary>
        private void SetVerticalNormalizedPosition(float value)
        {
            m_VerticalNormalizedPosition = Math.Clamp(value, 0f, 1f);
            SetNormalizedPosition(value, 1);
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.SetValueWithoutNotify(verticalNormalizedPosition);
            }
        }

        /// <summary>
        /// The view's and the content's min and size on the axis, in the view's space.
        /// </summary>
        private (float ViewMin, float ViewSize, float ContentMin, float ContentSize) GetBounds(int axis)
        {
            var view = m_Viewport != null ? m_Viewport : (RectTransform)transform;
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            float a = view.InverseTransformPoint(corners[0])[axis], b = view.InverseTransformPoint(corners[2])[axis];
            var rect = view.rect;
            return (rect.min[axis], rect.size[axis], Math.Min(a, b), Math.Abs(b - a));
        }

        private float GetNormalizedPosition(int axis)
        {
            if (m_Content == null)
            {
                return 0f;
            }
            var (viewMin, viewSize, contentMin, contentSize) = GetBounds(axis);
            if (contentSize <= viewSize)
            {
                return viewMin > contentMin ? 1f : 0f;
            }
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null)
            {
                return;
            }
            var (viewMin, viewSize, contentMin, contentSize) = GetBounds(axis);
            float shift = viewMin - value * (contentSize - viewSize) - contentMin;
            var position = m_Content.anchoredPosition;
            position = axis == 0 ? new Vector2(position.x + shift, position.y) : new Vector2(position.x, position.y + shift);
            m_Content.anchoredPosition = position;
        }
    }

    /// <summary>
    /// Unlike Unity's Scrollbar, this one has no handle, size, direction or numberOfSteps. Its
    /// value is never rounded to steps and changes only from code, never by dragging.
    /// </summary>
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
