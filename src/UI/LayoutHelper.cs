/*
 * Forces a layout pass over a UI subtree at once. Canvases are refreshed first, then each
 * transform's layout groups and content size fitters are recalculated, deepest children first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scaffold.UI
{
    public static class LayoutHelper
    {
        public static void UpdateLayout(Transform transform)
        {
            Canvas.ForceUpdateCanvases();
            UpdateLayout_Internal(transform);
        }

        private static void UpdateLayout_Internal(Transform transform)
        {
            if(transform==null || transform.Equals(null))
            {
                return;
            }

            // Children are processed before their parent, so the parent's layout inputs and fitted
            // size read the already updated sizes of its children.
            for(int i = 0;i<transform.childCount;i++)
            {
                UpdateLayout_Internal(transform.GetChild(i));
            }

            var layoutGroups = transform.GetComponents<LayoutGroup>();
            foreach(LayoutGroup group in layoutGroups)
            {
                // Layout groups only gather their input sizes here; they are not asked to position
                // their children.
                group.CalculateLayoutInputHorizontal();
                group.CalculateLayoutInputVertical();
            }

            var fitters = transform.GetComponents<ContentSizeFitter>();
            foreach(ContentSizeFitter fitter in fitters)
            {
                // Horizontal runs before vertical, so a height that depends on the width (wrapping
                // text) is computed against the new width.
                fitter.SetLayoutHorizontal();
                fitter.SetLayoutVertical();
            }
        }
    }
}
