/*
 * Lets callers read or change the sprite or colour of an inspector-assigned array of Image
 * components by index, without holding the Image itself. An index outside the array, or an empty
 * slot, does nothing on set and returns null (sprite) or Color.clear (colour) on get.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

namespace Scaffold.Bindings
{
	[AddComponentMenu("Scaffold/Bindings/Image View")]
	public class ImageView : MonoBehaviour
	{
		[SerializeField]
		private Image[] m_Images;

		public Sprite Icon
		{
			get => GetSprite();

			set => SetSprite(value);
		}

		public Image GetImage(int index = 0) => m_Images.ElementAtOrDefault(index);

		public void SetSprite(Sprite icon) => SetSprite(0, icon);

		public void SetSprite(int index, Sprite icon)
		{
			var image = m_Images.ElementAtOrDefault(index).Ref();

			if (image == null)
			{
				return;
			}

			image.SetSprite(icon);
		}

		public Sprite GetSprite(int index = 0) => m_Images.ElementAtOrDefault(index).Ref()?.sprite;

		public void SetColour(Color colour) => SetColour(0, colour);

		public void SetColour(int index, Color colour)
		{
			var image = m_Images.ElementAtOrDefault(index).Ref();

			if (image == null)
			{
				return;
			}

			image.SetColour(colour);
		}

		/// <summary>
		/// Color.clear is also what a missing image returns, so it cannot be told apart from an
		/// image whose colour is transparent black.
		/// </summary>
		public Color GetColour(int index = 0) => m_Images.ElementAtOrDefault(index).Ref()?.color ?? Color.clear;
	}
}
