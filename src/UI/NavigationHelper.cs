using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Scaffold.UI
{
    /// <summary>
    /// Automatic navigation between UISelectables by the positions of their rects' centres.
    /// </summary>
    public static class NavigationHelper
    {
        /// <summary>
        /// The candidate lying in the direction whose score, the distance along the direction over
        /// the squared distance, is highest (as UGUI's automatic navigation scores them); null if
        /// none lies that way. Throws for MoveDirection.None.
        /// </summary>
        public static UISelectable FindInDirection(UISelectable from, MoveDirection direction, IEnumerable<UISelectable> selectables)
        {
            var dir = direction switch
            {
                MoveDirection.Left => new Vector2(-1f, 0f),
                MoveDirection.Right => new Vector2(1f, 0f),
                MoveDirection.Up => new Vector2(0f, 1f),
                MoveDirection.Down => new Vector2(0f, -1f),
                _ => throw new ArgumentOutOfRangeException(nameof(direction), direction, null),
            };
            var origin = GetCentre(from);
            UISelectable best = null;
            float bestScore = 0f;
            foreach (var selectable in selectables)
            {
                if (selectable == null || selectable == from)
                {
                    continue;
                }
                var offset = GetCentre(selectable) - origin;
                float along = offset.x * dir.x + offset.y * dir.y;
                float score = along / (offset.x * offset.x + offset.y * offset.y);
                if (along > 0f && score > bestScore)
                {
                    best = selectable;
                    bestScore = score;
                }
            }
            return best;
        }

        /// <summary>
        /// Active, enabled and selectable in its hierarchy.
        /// </summary>
        public static bool IsNavigable(UISelectable selectable)
        {
            return selectable != null && selectable.isActiveAndEnabled && selectable.IsSelectableInHierarchy;
        }

        private static Vector2 GetCentre(Component component)
        {
            var rect = component.GetRT();
            return rect != null ? (Vector2)rect.TransformPoint(rect.rect.center) : (Vector2)component.transform.position;
        }
    }
}
