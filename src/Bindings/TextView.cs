/*
 * Sets and reads label text by index over an inspector array of label pairs. Each pair holds a
 * TextMeshPro text and an optional LocalisedText, and when the LocalisedText is set it takes the
 * writes. An index outside the array does nothing.
 */
using System.Linq;

using Scaffold.Localisation;

using TMPro;

using UnityEngine;

namespace Scaffold.Bindings
{
	[AddComponentMenu("Scaffold/Bindings/Text View")]
	public class TextView : MonoBehaviour
	{
		[System.Serializable]
		public struct Labels
		{
			public TMP_Text Text;
			public LocalisedText Localised;
		}

		[SerializeField]
		private Labels[] m_Labels = new Labels[1];

		public string Text
		{
			get => GetText();

			set => SetText(value);
		}

		public TMP_Text GetTMP(int index = 0) => m_Labels.ElementAtOrDefault(index).Text;

		public void SetText(string text) => SetText(0, text);

		public virtual void SetText(int index, string text)
		{
			// ElementAtOrDefault on a struct array gives a default Labels for an out-of-range
			// index, with both fields null, so the call does nothing.
			var label = m_Labels.ElementAtOrDefault(index);
			var tmp = label.Text;
			var localised = label.Localised;

			// When a LocalisedText is assigned, the text goes only to it and the TMP field is not
			// written directly.
			if (localised != null)
			{
				localised.SetText(text);
				return;
			}

			tmp.Ref()?.SetText(text);
		}

		/// <summary>
		/// Reads the TMP text even when a LocalisedText drives it.
		/// </summary>
		public virtual string GetText(int index = 0) => m_Labels.ElementAtOrDefault(index).Text.Ref()?.text;

		public void SetTags(int index, params (string key, string value)[] tags)
		{
			var loc = m_Labels.ElementAtOrDefault(index).Localised;

			if (loc == null)
			{
				return;
			}

			// The whole tag set is rebuilt between BeginSync and EndSync, so these tags replace
			// any earlier ones rather than merging, and null tags just clear them.
			loc.BeginSync();

			loc.ClearTags();

			if (tags != null)
			{
				foreach (var (key, value) in tags)
				{
					loc.SetTag(key, value);
				}
			}

			loc.EndSync();
		}

		public void SetMaxVisibleCharacters(int maxVisible) => SetMaxVisibleCharacters(0, maxVisible);

		public void SetMaxVisibleCharacters(int index, int maxVisible)
		{
			var tmp = m_Labels.ElementAtOrDefault(index).Text;

			if (tmp != null)
			{
				tmp.maxVisibleCharacters = maxVisible;
			}
		}
	}
}
