// Stand-in for DOTween (Demigiant), not DOTween: the shortcut tweens on engine objects.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// Tweens the group's alpha to endValue.
        /// </summary>
        public static TweenerCore<float> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration);
        }
    }
}
