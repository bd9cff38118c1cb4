using UnityEngine;
using UnityEngine.UI;

namespace Scaffold
{
    public static partial class Extensions
    {
        /// <summary>
        /// Gets the component's RectTransform, or null when its transform is a plain Transform.
        /// </summary>
        public static RectTransform GetRT(this Component component)
        {
            return component.transform as RectTransform;
        }

        /// <summary>
        /// Sets the alpha; an unassigned or destroyed group is ignored.
        /// </summary>
        public static void SetAlpha(this CanvasGroup canvasGroup, float alpha)
        {
            if (canvasGroup != null)
            {
                canvasGroup.alpha = alpha;
            }
        }

        /// <summary>
        /// Sets the value, raising onValueChanged as the value property does; an unassigned or
        /// destroyed slider is ignored.
        /// </summary>
        public static void SetValue(this Slider slider, float value)
        {
            if (slider != null)
            {
                slider.value = value;
            }
        }

        /// <summary>
        /// Sets the sprite; an unassigned or destroyed image is ignored.
        /// </summary>
        public static void SetSprite(this Image image, Sprite sprite)
        {
            if (image != null)
            {
                image.sprite = sprite;
            }
        }

        /// <summary>
        /// Sets the fill amount; an unassigned or destroyed image is ignored.
        /// </summary>
        public static void SetFillAmount(this Image image, float fillAmount)
        {
            if (image != null)
            {
                image.fillAmount = fillAmount;
            }
        }

        /// <summary>
        /// Sets the colour; an unassigned or destroyed image is ignored.
        /// </summary>
        public static void SetColour(this Image image, Color colour)
        {
            if (image != null)
            {
                image.color = colour;
            }
        }
    }
}
