/*
 * Serves localised text and TextMesh Pro font swaps from a LocalisationDatabase asset. Awake
 * registers the component as the ILocalisationManager service and copies the database's language
 * ids, source first when it has one. The current language is an index into that array, starting at
 * 0. Text lookups go straight to the database. Changing language unloads the old result language,
 * loads the new one, then raises LanguageChanged.
 */
using System.Collections.Generic;
using System.Linq;
using Scaffold;
using Scaffold.Console;
using TMPro;
using UnityEngine;

namespace Scaffold.Localisation
{

/// <summary>
/// Implements a localisation manager that reads from a localisation database.
/// </summary>
[UnityEngine.AddComponentMenu("Scaffold/Localisation/Localisation Manager")]
sealed class LocalisationManager : MonoBehaviour, ILocalisationManager
{
#region Serialized Fields
	[SerializeField] private LocalisationDatabase m_Database;
	/// <summary>
	/// Per-language font replacement sets, searched in order by TryGetFont; only the first set
	/// whose language matches is consulted.
	/// </summary>
	[SerializeField] private LanguageFonts[] m_Fonts;
	#endregion // Serialized Fields

#region Fields
	private int m_LanguageIndex = 0;
	private string[] m_LanguageIds;
	#endregion // Fields

#region Types
	[System.Serializable]
	private struct LanguageFonts
	{
		public string m_Language;
		public ReplacementFont[] m_Fonts;
		public FontAndMaterial m_Default;
	}

	[System.Serializable]
	private struct ReplacementFont
	{
		public TMP_FontAsset m_OriginalFont;
		public TMP_FontAsset m_ReplacementFont;
		public ReplacementMaterial[] m_Materials;
	}

	[System.Serializable]
	private struct ReplacementMaterial
	{
		public Material m_OriginalMaterial;
		public Material m_ReplacementMaterial;
	}

	[System.Serializable]
	private struct FontAndMaterial
	{
		public TMP_FontAsset m_Font;
		public Material m_Material;
	}
	#endregion // Types

#region Events
	public event ILocalisationManager.LanguageChangedDelegate LanguageChanged = (a) => { };
	#endregion // Events

#region Unity Callbacks
	private void Awake()
	{
		Services.Register<ILocalisationManager>(this);
		// With no database the id list is empty, so LanguageId and SourceLanguageId are null. When
		// the database has a source language it sits at index 0, and the database reads source
		// text without a Load call, so text is available before any language is set.
		this.m_LanguageIds = m_Database.Ref()?.LanguageIds.ToArray() ?? System.Array.Empty<string>();
	}

	private void Start()
	{
		RegisterCVars();
	}

	private void OnDestroy()
	{
		Services.Unregister<ILocalisationManager>(this);
		UnregisterCVars();
	}
	#endregion // Unity Callbacks

#region ILocalisationManager
	/// <inheritdoc/>
	public int NumLanguages => m_LanguageIds.Length;

	/// <inheritdoc/>
	public IEnumerable<string> AllLanguageIds => m_LanguageIds;

	/// <inheritdoc/>
	public string LanguageId => m_LanguageIds.ElementAtOrDefault(m_LanguageIndex);

	/// <inheritdoc/>
	public string SourceLanguageId => m_LanguageIds.ElementAtOrDefault(0);

	/// <inheritdoc/>
	public bool TryGetText(string textId, out string text)
	{
		return TryGetText(textId, LanguageId, out text);
	}

	/// <inheritdoc/>
	public string GetText(string textId)
	{
		return GetText(textId, LanguageId);
	}

	/// <inheritdoc/>
	public bool TryGetText(string textId, string languageId, out string text)
	{
		// The database returns null when the id is missing or the result language is not loaded,
		// which becomes false here.
		text = this.GetText(textId, languageId);
		return text != null;
	}

	/// <inheritdoc/>
	public string GetText(string textId, string languageId)
	{
		return m_Database.GetText(textId, languageId);
	}

	/// <inheritdoc/>
	public bool TryGetFont(string languageId, TMP_FontAsset originalFont, Material originalMaterial, out TMP_FontAsset replacementFont, out Material replacementMaterial)
	{
		if (languageId == null)
			languageId = LanguageId;

		replacementFont = originalFont;
		replacementMaterial = originalMaterial;
		// Example: if the matching set maps font A to B and material M1 to M2, then (A, M1)
		// returns B and M2. (A, M3) or any other font falls through to the set's default pair and
		// still returns true. With no matching set the originals are kept and false is returned.
		foreach (var set in m_Fonts)
		{
			if (set.m_Language != languageId)
				continue;

			foreach (var font in set.m_Fonts)
			{
				if (font.m_OriginalFont != originalFont)
					continue;

				foreach (var mat in font.m_Materials)
				{
					if (mat.m_OriginalMaterial != originalMaterial)
						continue;

					replacementFont = font.m_ReplacementFont;
					replacementMaterial = mat.m_ReplacementMaterial;
					return true;
				}

			}

			replacementFont = set.m_Default.m_Font;
			replacementMaterial = set.m_Default.m_Material;
			return true;
		}

		return false;
	}

	/// <inheritdoc/>
	public void SetLanguageId(string languageId)
	{
		SetLanguageIndex(System.Array.IndexOf(m_LanguageIds, languageId));
	}

	private void SetLanguageIndex(int index)
	{
		if (index < 0)
		{
			// An id not in the list falls back to the language detected from the system settings.
			index = DetectLanguage();
		}
		if (index < 0)
			return;

		if (index >= m_LanguageIds.Length)
			return;

		// Unload must run before the index moves, because it reads LanguageId. Unload and Load
		// both return false without effect for an id outside the result ids, such as the source.
		// Choosing the current language again unloads and reloads it.
		m_Database.Unload(this.LanguageId);
		m_LanguageIndex = index;
		m_Database.Load(this.LanguageId);
		LanguageChanged?.Invoke(m_LanguageIds[m_LanguageIndex]);
	}
	#endregion // ILocalisationManager

#region CVars
	private void RegisterCVars()
	{
		var cvarManager = Services.Get<ICVarManager>(false);
		if (cvarManager == null)
			return;

		var language = new EnumCVar("g_language", this, "Localisation language",
			() => LanguageId, SetLanguageId, m_LanguageIds);
		cvarManager.Register(language);
	}

	private void UnregisterCVars()
	{
		var cvarManager = Services.Get<ICVarManager>(false);
		if (cvarManager == null)
			return;

		cvarManager.UnregisterAll(this);
	}
	#endregion // CVars

#region Language Helpers
	/// <summary>
	/// Attempts to detect the most appropriate localisation language to use.
	/// Returns -1 if unable to detect.
	/// </summary>
	private int DetectLanguage()
	{
		string code = null;

		if (code == null)
		{
			switch (Application.systemLanguage)
			{
				case SystemLanguage.English:
					code = "en";
					break;
				case SystemLanguage.French:
					code = "fr";
					break;
				case SystemLanguage.Italian:
					code = "it";
					break;
				case SystemLanguage.German:
					code = "de";
					break;
				case SystemLanguage.Spanish:
					code = "es";
					break;
				case SystemLanguage.Portuguese:
					code = "pt";
					break;
				case SystemLanguage.Russian:
					code = "ru";
					break;
				case SystemLanguage.Japanese:
					code = "ja";
					break;
				case SystemLanguage.Korean:
					code = "ko";
					break;
				case SystemLanguage.ChineseTraditional:
					code = "zh-tw";
					break;
				case SystemLanguage.ChineseSimplified:
					code = "zh-cn";
					break;
				default:
					code = "en";
					break;
			}
		}

		if (string.IsNullOrWhiteSpace(code))
		{
			Log.Warning("No language detected", this);
			return -1;
		}

		// Prefix match over the id list in order: "en" selects the first id starting with "en",
		// such as "en-us". "es" selects whichever of "es" or "es-la" comes first. Returns -1 when
		// no id starts with the code, leaving the language unchanged.
		return System.Array.FindIndex(m_LanguageIds, (id) => id.StartsWith(code));
	}
	#endregion // Language Helpers
}
}
