using UnityEngine;
using UnityEngine.UI;

namespace Scaffold.UI
{
    /// <summary>
    /// The framework's face of the UGUI ScrollRect on the same object.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class UIScrollRect : MonoBehaviour
    {
        private ScrollRect m_ScrollRect;

        protected void Awake() => m_ScrollRect = GetComponent<ScrollRect>();

        public RectTransform Content => m_ScrollRect.content;

        public RectTransform Viewport => m_ScrollRect.viewport;

        public bool Horizontal => m_ScrollRect.horizontal;

        public bool Vertical => m_ScrollRect.vertical;

        /// <summary>
        /// 0 shows the content's left edge, 1 its right edge.
        /// </summary>
        public float HorizontalNormalisedPosition
        {
            get => m_ScrollRect.horizontalNormalizedPosition;
            set => m_ScrollRect.horizontalNormalizedPosition = value;
        }

        /// <summary>
        /// 0 shows the content's bottom edge, 1 its top edge.
        /// </summary>
        public float VerticalNormalisedPosition
        {
            get => m_ScrollRect.verticalNormalizedPosition;
            set => m_ScrollRect.verticalNormalizedPosition = value;
        }
    }
}
