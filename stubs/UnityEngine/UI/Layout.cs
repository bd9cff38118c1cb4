// Stand-in for the Unity engine, not the engine: UnityEngine.UI LayoutGroup (the base only; no
// concrete group is stood in) and ContentSizeFitter, which sizes its rect to what its active
// children's rects span (there are no layout elements to ask for sizes).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public abstract void CalculateLayoutInputVertical();
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode
        {
            Unconstrained,
            MinSize,
            PreferredSize,
        }

        [SerializeField] private FitMode m_HorizontalFit;
        [SerializeField] private FitMode m_VerticalFit;

        public virtual void SetLayoutHorizontal() => Fit(0, m_HorizontalFit);

        public virtual void SetLayoutVertical() => Fit(1, m_VerticalFit);

        private void Fit(int axis, FitMode mode)
        {
            var rect = transform as RectTransform;
            if (mode == FitMode.Unconstrained || rect == null)
            {
                return;
            }
            float min = float.MaxValue, max = float.MinValue;
            var corners = new Vector3[4];
            foreach (Transform child in transform)
            {
                if (child is RectTransform childRect && child.gameObject.activeSelf)
                {
                    childRect.GetWorldCorners(corners);
                    foreach (var corner in corners)
                    {
                        float value = rect.InverseTransformPoint(corner)[axis];
                        min = Mathf.Min(min, value);
                        max = Mathf.Max(max, value);
                    }
                }
            }
            float size = max >= min ? max - min : 0f;
            var delta = rect.sizeDelta;
            float stretch = rect.rect.size[axis] - delta[axis];
            rect.sizeDelta = axis == 0 ? new Vector2(size - stretch, delta.y) : new Vector2(delta.x, size - stretch);
        }
    }
}
