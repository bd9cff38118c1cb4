/*
 * Bounds and scroll helpers for Unity UI. TransformBoundsTo turns a RectTransform's world corners
 * into an axis-aligned box in another transform's local space, and the scroll helpers build on it.
 * For both Unity's ScrollRect and UIScrollRect, matching methods compute normalised scroll
 * positions that centre an element or line it up with a focus point. Other methods apply those
 * positions at once or step towards them, or shift the content so a child is in view. A pixel
 * offset becomes a normalised one by dividing it by how much larger the content is than the
 * viewport on that axis.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Scaffold.UI
{
    public static class UIExtensions
    {
        public static Bounds TransformBoundsTo(this RectTransform source, Transform target)
        {
            // A null source returns a default Bounds, centred at zero with zero size.
            var bounds = new Bounds();
            if(source!=null)
            {
                // Code from https://forum.unity.com/threads/getting-a-screen-space-projected-bounding-box-for-3d-objects-in-ui.601647/

                // Note: Corners are in in world-space!
                source.GetWorldCorners(ms_Corners);

                // MAXVALUE doesn't need to be done vector by vector, but clean is clean
                var localMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                var localMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
                // Each world corner is mapped into the target's local space, so the box is
                // measured in the target's units, with any rotation or scale along the way taken
                // into account.
                Matrix4x4 targetLocalMatrix = target.worldToLocalMatrix;
                for(int i = 0;i<4;i++)
                {
                    Vector3 localPoint = targetLocalMatrix.MultiplyPoint3x4(ms_Corners[i]);
                    localMin = Vector3.Min(localPoint, localMin); // will assign the new Vector3 with the lowest value for x and y
                    localMax = Vector3.Max(localPoint, localMax);
                }

                // Starting from a zero-size box at the minimum and encapsulating the maximum gives
                // the exact min-to-max box; e.g. corners spanning x -50..50 and y -20..20 give
                // centre (0,0) and size (100,40).
                bounds = new Bounds(localMin, Vector3.zero);
                bounds.Encapsulate(localMax);
            }
            return bounds;
        }

        public static void EnsureVisibility(this ScrollRect scrollRect, RectTransform child, float padding = 0)
        {
            // The child's pivot is placed in the scroll rect's local space and checked against
            // thresholds measured from the scroll rect's pivot, at half of the height minus the
            // padding.
            Vector2 posInSR = scrollRect.transform.InverseTransformPoint(child.position);
            float srHeight = scrollRect.GetComponent<RectTransform>().rect.height;
            float childHeight = child.rect.height;

            // Down?
            if(posInSR.y>(srHeight-padding)*0.5f)
            {
                Vector3 pos = scrollRect.content.localPosition;
                // The content moves by a whole child height plus padding, not by the exact
                // overshoot; e.g. height 400 and padding 20 give a threshold of (400-20)*0.5 =
                // 190, and a child pivot above y 190 shifts the content by childHeight+20
                // downwards.
                scrollRect.content.localPosition = pos.SetY(pos.y-childHeight-padding);
            }

            // Up?
            if(posInSR.y<(-srHeight+padding)*0.5f)
            {
                Vector3 pos = scrollRect.content.localPosition;
                scrollRect.content.localPosition = pos.SetY(pos.y+childHeight+padding);
            }
        }

        public static void EnsureVisibility(this ScrollRect scrollRect, RectTransform child, float padding, float duration)
        {
            Vector2 posInSR = scrollRect.transform.InverseTransformPoint(child.position);
            float srHeight = scrollRect.GetComponent<RectTransform>().rect.height;
            float childHeight = child.rect.height;

            // Down?
            if(posInSR.y>(srHeight-padding)*0.5f)
            {
                Vector3 pos = scrollRect.content.localPosition;
                // Uses the same thresholds as the immediate overload, but DOTween moves the
                // content to the target. SetUpdate(true) runs the tween on unscaled time, so it
                // still moves while the time scale is zero.
                scrollRect.content.DOLocalMove(pos.SetY(pos.y-childHeight-padding), duration).SetUpdate(true);
            }

            // Up?
            if(posInSR.y<(-srHeight+padding)*0.5f)
            {
                Vector3 pos = scrollRect.content.localPosition;
                scrollRect.content.DOLocalMove(pos.SetY(pos.y+childHeight+padding), duration).SetUpdate(true);
            }
        }

        public static float NormaliseScrollDistance(this ScrollRect scrollRect, int axis, float distance)
        {
            RectTransform viewport = scrollRect.viewport;
            // Sizes are measured in the viewport's space, or in the scroll rect's own
            // RectTransform when no viewport is assigned.
            RectTransform content = viewport!=null ? viewport : scrollRect.GetComponent<RectTransform>();
            var viewportBounds = new Bounds(content.rect.center, content.rect.size);

            RectTransform element = scrollRect.content;
            Bounds elementBounds = element!=null ? element.TransformBoundsTo(content) : new Bounds();

            // The pixel distance is divided by the scrollable range on the axis (0 = x, 1 = y);
            // e.g. content height 1000, viewport 400 and distance 150 give 150/600 = 0.25. When
            // the content is the same size as the viewport the divisor is zero and the float
            // result is infinite or NaN.
            float normalisedDistance = distance/(elementBounds.size[axis] - viewportBounds.size[axis]);
            return normalisedDistance;
        }

        public static void ScrollToCentre(this ScrollRect scrollRect, RectTransform target, bool scrollH, bool scrollV)
        {
            Vector2 newScrollPos = GetScrollPositionToCentre(scrollRect, target);
            if(scrollH)
            {
                // Clamping keeps the position inside the scroll range, so an element near a
                // content edge only comes as close to centre as scrolling allows.
                scrollRect.horizontalNormalizedPosition = Mathf.Clamp(newScrollPos.x, 0, 1);
            }
            if(scrollV)
            {
                scrollRect.verticalNormalizedPosition = Mathf.Clamp(newScrollPos.y, 0, 1);
            }
        }

        public static void ScrollTowardsCentre(this ScrollRect scrollRect, RectTransform elementRT, bool scrollH, bool scrollV)
        {
            Vector2 newScrollPos = GetScrollPositionToCentre(scrollRect, elementRT);
            if(scrollH)
            {
                // MoveTowards limits each call's change to unscaledDeltaTime, so calling it every
                // frame scrolls at most one full normalised range per second, whatever the time
                // scale.
                float pos = Mathf.MoveTowards(scrollRect.horizontalNormalizedPosition, newScrollPos.x, Time.unscaledDeltaTime);
                scrollRect.horizontalNormalizedPosition = Mathf.Clamp(pos, 0, 1);
            }
            if(scrollV)
            {
                float pos = Mathf.MoveTowards(scrollRect.verticalNormalizedPosition, newScrollPos.y, Time.unscaledDeltaTime);
                scrollRect.verticalNormalizedPosition = Mathf.Clamp(pos, 0, 1);
            }
        }

        public static Vector2 GetScrollPositionToCentre(this ScrollRect scrollRect, RectTransform elementRT)
        {
            RectTransform viewport = scrollRect.viewport;
            RectTransform content = viewport.Ref() ?? scrollRect.GetComponent<RectTransform>();
            Rect viewportBounds = content.rect;

            Bounds elementBounds = elementRT.TransformBoundsTo(content);

            float x = viewportBounds.center.x-elementBounds.center.x;
            // The offset that would bring the element's centre onto the viewport centre is
            // normalised and subtracted from the current position; e.g. an element centred 150 px
            // above, a 600 px range and current 0.5 give 0.5 - (-150/600) = 0.75. The result is
            // not clamped.
            float horzPos = scrollRect.horizontalNormalizedPosition - scrollRect.NormaliseScrollDistance(0, x);

            float y = viewportBounds.center.y-elementBounds.center.y;
            float vertPos = scrollRect.verticalNormalizedPosition - scrollRect.NormaliseScrollDistance(1, y);

            return new Vector2(horzPos, vertPos);
        }

        public static Vector2 GetScrollPositionToFocus(this ScrollRect scrollRect, RectTransform elementRT, RectTransform focusRT)
        {
            RectTransform viewport = scrollRect.viewport;
            RectTransform content = viewport.Ref() ?? scrollRect.GetComponent<RectTransform>();

            // Same calculation as centring, but the target point is the focus rect's centre rather
            // than the viewport centre.
            Bounds focusBounds = focusRT.TransformBoundsTo(content);
            Bounds elementBounds = elementRT.TransformBoundsTo(content);

            float x = focusBounds.center.x-elementBounds.center.x;
            float horzPos = scrollRect.horizontalNormalizedPosition - scrollRect.NormaliseScrollDistance(0, x);

            float y = focusBounds.center.y-elementBounds.center.y;
            float vertPos = scrollRect.verticalNormalizedPosition - scrollRect.NormaliseScrollDistance(1, y);

            return new Vector2(horzPos, vertPos);
        }

        public static Vector2 GetScrollPositionToFocus(this ScrollRect scrollRect, RectTransform elementRT, Vector2 focus)
        {
            RectTransform viewport = scrollRect.viewport;
            RectTransform content = viewport.Ref() ?? scrollRect.GetComponent<RectTransform>();

            Bounds elementBounds = elementRT.TransformBoundsTo(content);

            // The focus point is compared directly with bounds in the viewport's local space, so
            // it must be given in that space.
            float x = focus.x-elementBounds.center.x;
            float horzPos = scrollRect.horizontalNormalizedPosition - scrollRect.NormaliseScrollDistance(0, x);

            float y = focus.y-elementBounds.center.y;
            float vertPos = scrollRect.verticalNormalizedPosition - scrollRect.NormaliseScrollDistance(1, y);

            return new Vector2(horzPos, vertPos);
        }

        public static void EnsureVisibility(this UIScrollRect scrollRect, RectTransform child, float padding = 0, float duration = 0)
        {
            // Code inspired by https://forum.unity.com/threads/contentsizefitter-does-not-refresh-on-imagedownloader-script-call.953081/#post-6560541
            // & https://github.com/Unity-Technologies/yamato/pull/105/files

            RectTransform Content = scrollRect.Content;
            RectTransform Viewport = scrollRect.Viewport;

            // Force children to update
            Content.ForceUpdateRectTransforms();
            Viewport.ForceUpdateRectTransforms();

            var childPosInSR = scrollRect.transform.InverseTransformPoint(child.position);

            Rect srRect = scrollRect.GetRT().rect;
            Rect childRect = child.rect;

            // The target starts at the content's current anchored position and changes only on the
            // axes the scroll rect scrolls along.
            Vector2 desiredPos = Content.anchoredPosition;
            if(scrollRect.Horizontal)
            {
                float min = srRect.xMin;
                float max = srRect.xMax;
                float childMin = childPosInSR.x+childRect.xMin;
                float childMax = childPosInSR.x+childRect.xMax;
                // Left
                if(childMin<min)
                {
                    // Shifting by the gap plus padding leaves the child's edge padding inside the
                    // view; e.g. rect xMin -200, child left edge -230 and padding 10 move the
                    // content right by -200 - (-240) = 40.
                    float shiftBy = min-(childMin-padding);
                    desiredPos.x = desiredPos.x + shiftBy;
                }
                // Right
                else if(childMax>max)
                {
                    // Because of the else, a child larger than the view has only its low edge
                    // brought in.
                    float shiftBy = max-(childMax+padding);
                    desiredPos.x = desiredPos.x + shiftBy;
                }
            }
            if(scrollRect.Vertical)
            {
                float min = srRect.yMin;
                float max = srRect.yMax;
                float childMin = childPosInSR.y+childRect.yMin;
                float childMax = childPosInSR.y+childRect.yMax;
                // Bottom
                if(childMin<min)
                {
                    float shiftBy = min-(childMin-padding);
                    desiredPos.y = desiredPos.y + shiftBy;
                }
                // Top
                else if(childMax>max)
                {
                    float shiftBy = max-(childMax+padding);
                    desiredPos.y = desiredPos.y + shiftBy;
                }
            }

            // When nothing needs to move, any tween already running on the content is left alone.
            if(!Content.anchoredPosition.Approximately(desiredPos))
            {
                // Kills the content's running scroll tween, which the DOAnchorPos below replaces.
                DOTween.Kill(Content);
                Content.DOAnchorPos(desiredPos, duration).SetUpdate(true);
            }
        }

        /// <summary>
        /// Counterpart of the ScrollRect overload, reading the UIScrollRect's Viewport and Content
        /// properties instead.
        /// </summary>
        public static float NormaliseScrollDistance(this UIScrollRect scrollRect, int axis, float distance)
        {
            RectTransform viewport = scrollRect.Viewport;
            RectTransform content = viewport!=null ? viewport : scrollRect.GetComponent<RectTransform>();
            var viewportBounds = new Bounds(content.rect.center, content.rect.size);

            RectTransform element = scrollRect.Content;
            Bounds elementBounds = element!=null ? element.TransformBoundsTo(content) : new Bounds();

            float normalisedDistance = distance/(elementBounds.size[axis] - viewportBounds.size[axis]);
            return normalisedDistance;
        }

        public static void ScrollToCentre(this UIScrollRect scrollRect, RectTransform target, bool scrollH, bool scrollV)
        {
            Vector2 newScrollPos = GetScrollPositionToCentre(scrollRect, target);
            if(scrollH)
            {
                // Same clamped apply step as the ScrollRect version, written through the
                // UIScrollRect's normalised position properties.
                scrollRect.HorizontalNormalisedPosition = Mathf.Clamp(newScrollPos.x, 0, 1);
            }
            if(scrollV)
            {
                scrollRect.VerticalNormalisedPosition = Mathf.Clamp(newScrollPos.y, 0, 1);
            }
        }

        public static void ScrollTowardsCentre(this UIScrollRect scrollRect, RectTransform elementRT, bool scrollH, bool scrollV)
        {
            Vector2 newScrollPos = GetScrollPositionToCentre(scrollRect, elementRT);
            if(scrollH)
            {
                float pos = Mathf.MoveTowards(scrollRect.HorizontalNormalisedPosition, newScrollPos.x, Time.unscaledDeltaTime);
                scrollRect.HorizontalNormalisedPosition = Mathf.Clamp(pos, 0, 1);
            }
            if(scrollV)
            {
                float pos = Mathf.MoveTowards(scrollRect.VerticalNormalisedPosition, newScrollPos.y, Time.unscaledDeltaTime);
                scrollRect.VerticalNormalisedPosition = Mathf.Clamp(pos, 0, 1);
            }
        }

        /// <summary>
        /// Same centring calculation as the ScrollRect overload; see the worked example there.
        /// </summary>
        public static Vector2 GetScrollPositionToCentre(this UIScrollRect scrollRect, RectTransform elementRT)
        {
            RectTransform viewport = scrollRect.Viewport;
            RectTransform content = viewport.Ref() ?? scrollRect.GetComponent<RectTransform>();
            Rect viewportBounds = content.rect;

            Bounds elementBounds = elementRT.TransformBoundsTo(content);

            float x = viewportBounds.center.x-elementBounds.center.x;
            float horzPos = scrollRect.HorizontalNormalisedPosition - scrollRect.NormaliseScrollDistance(0, x);

            float y = viewportBounds.center.y-elementBounds.center.y;
            float vertPos = scrollRect.VerticalNormalisedPosition - scrollRect.NormaliseScrollDistance(1, y);

            return new Vector2(horzPos, vertPos);
        }

        public static Vector2 GetScrollPositionToFocus(this UIScrollRect scrollRect, RectTransform elementRT, RectTransform focusRT)
        {
            RectTransform viewport = scrollRect.Viewport;
            RectTransform content = viewport.Ref() ?? scrollRect.GetComponent<RectTransform>();

            Bounds focusBounds = focusRT.TransformBoundsTo(content);
            Bounds elementBounds = elementRT.TransformBoundsTo(content);

            float x = focusBounds.center.x-elementBounds.center.x;
            float horzPos = scrollRect.HorizontalNormalisedPosition - scrollRect.NormaliseScrollDistance(0, x);

            float y = focusBounds.center.y-elementBounds.center.y;
            float vertPos = scrollRect.VerticalNormalisedPosition - scrollRect.NormaliseScrollDistance(1, y);

            return new Vector2(horzPos, vertPos);
        }

        public static Vector2 GetScrollPositionToFocus(this UIScrollRect scrollRect, RectTransform elementRT, Vector2 focus)
        {
            RectTransform viewport = scrollRect.Viewport;
            RectTransform content = viewport.Ref() ?? scrollRect.GetComponent<RectTransform>();

            Bounds elementBounds = elementRT.TransformBoundsTo(content);

            float x = focus.x-elementBounds.center.x;
            float horzPos = scrollRect.HorizontalNormalisedPosition - scrollRect.NormaliseScrollDistance(0, x);

            float y = focus.y-elementBounds.center.y;
            float vertPos = scrollRect.VerticalNormalisedPosition - scrollRect.NormaliseScrollDistance(1, y);

            return new Vector2(horzPos, vertPos);
        }

        /// <summary>
        /// Four-slot buffer that GetWorldCorners fills for TransformBoundsTo, so no array is
        /// allocated per call; every caller shares it.
        /// </summary>
        private static readonly Vector3[] ms_Corners = new Vector3[4];
    }
}
