/*
 * Serves localised text from plain text assets. On Awake it registers itself as the
 * ILocalisationManager service and parses every assigned file into a single id-to-text dictionary
 * that all text lookups read, whatever language is asked for. The language index only picks which
 * entry of a fixed id list is reported as current and raises LanguageChanged. Start exposes the
 * language as a console variable, and OnDestroy undoes both registrations.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Scaffold;
using Scaffold.Console;
using TMPro;
using UnityEngine;

namespace Scaffold.Localisation
{
/// <summary>
/// Implements a localisation manager that reads from plain text files.
/// </summary>
[UnityEngine.AddComponentMenu("Scaffold/Localisation/Localisation Manager (Dev)")]
sealed class DevLocalisationManager : MonoBehaviour, ILocalisationManager
{
#region Serialized Fields
	[SerializeField] private List<TextAsset> m_Files;
	#endregion // Serialized Fields

#region Fields
	/// <summary>
	/// Fixed language list. Index 0 is both the starting current language and SourceLanguageId, and
	/// SetLanguageId accepts only exact matches from this array.
	/// </summary>
	private readonly string[] m_LanguageIds = new string[] {
		"en-us",
		"fr",
		"de",
		"es",
		"es-la",
		"pt-br",
		"zh-tw",
		"zh-cn",
		"ja"
	};

	/// <summary>
	/// Text by id, merged across all files in m_Files; when two lines share an id, the one read
	/// last wins.
	/// </summary>
	private readonly Dictionary<string, string> m_Data = new Dictionary<string, string>();

	private int m_LanguageIndex = 0;
	#endregion // Fields

#region Events
	public event ILocalisationManager.LanguageChangedDelegate LanguageChanged = (a) => { };
	#endregion // Events

#region Unity Callbacks
	private void Awake()
	{
		Services.Register<ILocalisationManager>(this);
		Load();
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
	public string SourceLanguageId => m_LanguageIds[0];

	/// <inheritdoc/>
	public bool TryGetText(string textId, out string text)
	{
		return m_Data.TryGetValue(textId, out text);
	}

	/// <inheritdoc/>
	public string GetText(string textId)
	{
		return TryGetText(textId, out var text) ? text : null;
	}

	/// <inheritdoc/>
	public bool TryGetText(string textId, string languageId, out string text)
	{
		return m_Data.TryGetValue(textId, out text);
	}

	/// <inheritdoc/>
	public string GetText(string textId, string languageId)
	{
		return TryGetText(textId, languageId, out var text) ? text : null;
	}

	/// <inheritdoc/>
	public bool TryGetFont(string languageId, TMP_FontAsset originalFont, Material originalMaterial, out TMP_FontAsset replacementFont, out Material replacementMaterial)
	{
		replacementFont = originalFont;
		replacementMaterial = originalMaterial;
		return true;
	}

	/// <inheritdoc/>
	public void SetLanguageId(string languageId)
	{
		SetLanguageIndex(System.Array.IndexOf(m_LanguageIds, languageId));
	}

	private void SetLanguageIndex(int index)
	{
		// An id not in the list gives -1 from Array.IndexOf, so the call does nothing and
		// LanguageChanged does not fire.
		if (index < 0)
			return;

		if (index >= m_LanguageIds.Length)
			return;

		this.m_LanguageIndex = index;
		this.LanguageChanged?.Invoke(m_LanguageIds[m_LanguageIndex]);
	}
	#endregion // ILocalisationManager

#region Data
	private void Load()
	{
		m_Data.Clear();
		// The id is the first run of non-whitespace, then at least one whitespace character, then
		// the rest of the line. For example, "menu.play   Play game" gives id "menu.play" and text
		// "Play game". A trimmed line holding only an id has no whitespace after it, so it fails
		// to match and is skipped.
		var regex = new Regex("(?<id>[^\\s]+)(\\s+)(?<text>.*)");
		foreach (var file in m_Files)
		{
			var lines = file.text.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None);
			foreach (var line in lines)
			{
				var trim = line.Trim();
				if (string.IsNullOrEmpty(trim))
					continue;

				// Lines starting with # or // are treated as comments.
				if (trim.StartsWith('#'))
					continue;

				if (trim.StartsWith("//"))
					continue;

				var match = regex.Match(trim);
				if (!match.Success)
					continue;

				var id = match.Groups["id"].Value;
				var text = match.Groups["text"].Value;
				m_Data[id] = text;
			}
		}
	}
	#endregion // Data

#region CVars
	private void RegisterCVars()
	{
		// Without a console variable manager the language simply has no console control.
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
}
}
