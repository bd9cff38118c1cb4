// Stand-in for the Unity engine, not the engine: RectTransform, which replaces a game object's
// Transform when added; its rect comes from the parent's rect, the anchors, pivot and sizeDelta
// (no layout is computed).
using System.Collections.Generic;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        public Vector2 anchorMin
        {
            get => m_AnchorMin;
            set => Change(() => m_AnchorMin = value);
        }

        public Vector2 anchorMax
        {
            get => m_AnchorMax;
            set => Change(() => m_AnchorMax = value);
        }

        public Vector2 pivot
        {
            get => m_Pivot;
            set => Change(() => m_Pivot = value);
        }

        public Vector2 sizeDelta
        {
            get => m_SizeDelta;
            set => Change(() => m_SizeDelta = value);
        }

        /// <summary>
        /// The pivot's position relative to the anchors' reference point in the parent's rect.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - AnchorReference();
            set
            {
                var position = AnchorReference() + value;
                localPosition = new Vector3(position.x, position.y, localPosition.z);
            }
        }

        /// <summary>
        /// The rect in local space around the pivot: the parent's size between the anchors, plus
        /// sizeDelta (a root's parent size is zero).
        /// </summary>
        public Rect rect
        {
            get
            {
                var size = ParentRect().size * (m_AnchorMax - m_AnchorMin) + m_SizeDelta;
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        /// <summary>
        /// Bottom left, top left, top right, bottom right, in world space.
        /// </summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }

        /// <summary>
        /// Nothing is cached, so rects are always up to date.
        /// </summary>
        public void ForceUpdateRectTransforms()
        {
        }

        private Rect ParentRect() => parent is RectTransform p ? p.rect : default;

        private Vector2 AnchorReference()
        {
            var p = ParentRect();
            var t = m_AnchorMin + m_Pivot * (m_AnchorMax - m_AnchorMin);
            return p.min + p.size * t;
        }

        /// <summary>
        /// Applies a change while this rect and those below keep their anchored positions, as the
        /// engine keeps them when anchors, pivot or size change.
        /// </summary>
        private void Change(System.Action change)
        {
            var kept = new List<(RectTransform, Vector2)>();
            Collect(this, kept);
            change();
            kept.ForEach(k => k.Item1.anchoredPosition = k.Item2);
        }

        private static void Collect(RectTransform rect, List<(RectTransform, Vector2)> kept)
        {
            kept.Add((rect, rect.anchoredPosition));
            foreach (var child in rect.Children)
            {
                if (child is RectTransform r)
                {
                    Collect(r, kept);
                }
            }
        }
    }
}
