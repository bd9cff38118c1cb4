/*
 * Declares a localisation service. It looks text up by id, in the current language or in a named
 * one, through Try and plain forms. TryGetFont maps a TextMesh Pro font and material to
 * replacements for a language. SetLanguageId sets the language, and LanguageChanged is the
 * matching event.
 */
using System.Collections.Generic;

using TMPro;

using UnityEngine;

namespace Scaffold.Localisation {
	public interface ILocalisationManager {
		public delegate void LanguageChangedDelegate(string languageId);


		event LanguageChangedDelegate LanguageChanged;

		int NumLanguages { get; }
		IEnumerable<string> AllLanguageIds { get; }

		string LanguageId { get; }
		string SourceLanguageId { get; }
		

		bool TryGetText(string textId, out string text);
		string GetText(string textId);

		bool TryGetText(string textId, string languageId, out string text);
		string GetText(string textId, string languageId);

		bool TryGetFont(string languageId, TMP_FontAsset originalFont, Material originalMaterial, out TMP_FontAsset replacementFont, out Material replacementMaterial);


		void SetLanguageId(string languageId);
	}
}
