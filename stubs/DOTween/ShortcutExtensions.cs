// Stand-in for DOTween (Demigiant), not DOTween: the shortcut tweens on engine objects (its
// ShortcutExtensions and DOTweenModuleUI), each with the object as its target.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// Tweens the group's alpha to endValue.
        /// </summary>
        public static TweenerCore<float> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.alpha, x => target.alpha = x, endValue, duration, DOTween.Lerp);
        }

        /// <summary>
        /// Tweens the graphic's alpha to endValue.
        /// </summary>
        public static TweenerCore<float> DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.color.a, x => target.color = new Color(target.color.r, target.color.g, target.color.b, x), endValue, duration, DOTween.Lerp);
        }

        public static TweenerCore<Color> DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.To(target, () => target.color, x => target.color = x, endValue, duration, Color.LerpUnclamped);
        }

        /// <summary>
        /// DOTween's DOLocalMove and DOAnchorPos also take an optional snapping flag; these stub
        /// versions have none and never round.
        /// </summary>
        public static TweenerCore<Vector3> DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, Lerp);
        }

        /// <summary>
        /// Tweens the local Euler angles to endValue, each the short way round.
        /// </summary>
        public static TweenerCore<Vector3> DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            // DOTween's DOLocalRotate takes an optional RotateMode; this stub has none and always
            // turns each axis by its difference wrapped into -180..180, so going from 350 to 10
            // turns by Repeat(-160, 360) - 180 = 20.
            return DOTween.To(target, () => target.localEulerAngles, x => target.localEulerAngles = x, endValue, duration,
                (a, b, t) => Lerp(a, a + new Vector3(Mathf.Repeat(b.x - a.x + 180f, 360f) - 180f, Mathf.Repeat(b.y - a.y + 180f, 360f) - 180f, Mathf.Repeat(b.z - a.z + 180f, 360f) - 180f), t));
        }

        public static TweenerCore<Vector3> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, () => target.localScale, x => target.localScale = x, endValue, duration, Lerp);
        }

        public static TweenerCore<Vector2> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.To(target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration, Lerp2);
        }

        public static TweenerCore<Vector2> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.To(target, () => target.sizeDelta, x => target.sizeDelta = x, endValue, duration, Lerp2);
        }

        public static TweenerCore<Vector2> DOAnchorMin(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.To(target, () => target.anchorMin, x => target.anchorMin = x, endValue, duration, Lerp2);
        }

        public static TweenerCore<Vector2> DOAnchorMax(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.To(target, () => target.anchorMax, x => target.anchorMax = x, endValue, duration, Lerp2);
        }

        private static Vector2 Lerp2(Vector2 a, Vector2 b, float t) => a + t * (b - a);

        private static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
    }
}
