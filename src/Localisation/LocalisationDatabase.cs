using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Scaffold;
using UnityEngine;

namespace Scaffold.Localisation
{
/// <summary>
/// An asset that stores all data for the localisation system.
/// </summary>
[CreateAssetMenu(menuName = "Scaffold/Localisation/Localisation Database")]
public class LocalisationDatabase : ScriptableObject
{
#region Serialized Fields
	/// <summary>
	/// The source language is never loaded or unloaded by this database; it is held directly by
	/// reference.
	/// </summary>
	[SerializeField] LocalisationSourceLanguage m_SourceLanguage;
	[SerializeField] string m_RuntimeLocation = "Localisation";
	/// <summary>
	/// Only ids in this list can be loaded or unloaded; any other id makes Load and Unload return
	/// false.
	/// </summary>
	[SerializeField] string[] m_ResultLanguageIds;
	#endregion // Serialized Fields

#region Fields
	/// <summary>
	/// Holds only result languages that are loaded right now; the source language is never stored
	/// here.
	/// </summary>
	private readonly Dictionary<string, LocalisationResultLanguage> m_ResultLanguagesById = new Dictionary<string, LocalisationResultLanguage>();
	#endregion // Fields

#region Methods
	/// <summary>
	/// Releases every loaded result language when the asset is disabled, so nothing loaded stays
	/// cached in the dictionary afterwards.
	/// </summary>
	protected void OnDisable()
	{
		UnloadAll();
	}

	/// <summary>
	/// Returns if the given language was loaded.
	/// </summary>
	public bool IsLoaded(string languageId)
	{
		// Checked first so the source id reports loaded whenever a source asset is assigned, even
		// though it is never in the dictionary.
		if (SourceLanguageId == languageId)
			return m_SourceLanguage != null;

		return m_ResultLanguagesById.ContainsKey(languageId);
	}

	/// <summary>
	/// Loads the given language into memory.
	/// </summary>
	public bool Load(string languageId)
	{
		if (string.IsNullOrWhiteSpace(languageId))
			return false;

		// This Contains call throws if the serialized id array is null.
		if (!m_ResultLanguageIds.Contains(languageId))
			return false;

		// Loading twice is a no-op that still reports success.
		if (m_ResultLanguagesById.ContainsKey(languageId))
			return true;

		// Each language lives in a folder named after its id, e.g. "Localisation/fr/fr" for id
		// "fr".
		var assetPath = $"{m_RuntimeLocation}/{languageId}/{languageId}";
		var language = Resources.Load<LocalisationResultLanguage>(assetPath);
		if (language == null)
		{
			Log.Error($"Error loading '{languageId}'");
			return false;
		}

		Log.Important($"Loaded '{languageId}'");
		m_ResultLanguagesById.Add(languageId, language);
		return true;
	}

	/// <summary>
	/// Loads all result languages into memory.
	/// Does not load the source language.
	/// </summary>
	public void LoadAll()
	{
		foreach (var languageId in this.ResultLanguageIds)
		{
			Load(languageId);
		}
	}

	/// <summary>
	/// Unloads the given language from memory.
	/// </summary>
	public bool Unload(string languageId)
	{
		if (string.IsNullOrWhiteSpace(languageId))
			return false;

		if (!m_ResultLanguageIds.Contains(languageId))
			return false;

		// An id that is known but not loaded counts as a successful unload.
		if (!m_ResultLanguagesById.Remove(languageId, out var language))
			return true;

		Log.Important($"Unloaded '{languageId}'");
		Resources.UnloadAsset(language);
		return true;
	}

	/// <summary>
	/// Unloads all loaded languages.
	/// </summary>
	public void UnloadAll()
	{
		// Null entries are skipped because assets can already be destroyed by the time this runs.
		foreach (var language in m_ResultLanguagesById.Values)
		{
			if (language == null)
				continue;

			Log.Important($"Unloaded '{language.LanguageId}'");
			Resources.UnloadAsset(language);
		}
		
		// Cleared after the loop, since removing inside the foreach would invalidate the
		// enumeration.
		m_ResultLanguagesById.Clear();
	}
	#endregion // Methods

#region Properties
	/// <summary>
	/// Gets the total number of languages in the system.
	/// </summary>
	public int NumLanguages => (m_SourceLanguage != null ? 1 : 0) + NumResultLanguages;

	/// <summary>
	/// Gets all the language ids in the system.
	/// </summary>
	public IEnumerable<string> LanguageIds
	{
		get
		{
			// With no source asset, only the result ids are returned; otherwise the source id
			// comes first, so index 0 is the source.
			if (SourceLanguageId == null)
				return m_ResultLanguageIds;

			return m_ResultLanguageIds.Prepend(SourceLanguageId);
		}
	}

	/// <summary>
	/// Gets the given language.
	/// </summary>
	public BaseLocalisationLanguage GetLanguage(string languageId)
	{
		if (SourceLanguageId == languageId)
			return m_SourceLanguage;

		return GetResultLanguage(languageId);
	}

	/// <summary>
	/// Gets the id for the source language.
	/// </summary>
	public string SourceLanguageId => m_SourceLanguage.Ref()?.LanguageId;

	/// <summary>
	/// Gets the source language.
	/// </summary>
	public LocalisationSourceLanguage SourceLanguage => m_SourceLanguage;

	/// <summary>
	/// Gets the total number of result languages in the system.
	/// </summary>
	public int NumResultLanguages => m_ResultLanguageIds.Length;

	/// <summary>
	/// Gets the ids of all result languages in the system.
	/// </summary>
	public IEnumerable<string> ResultLanguageIds => m_ResultLanguageIds;

	/// <summary>
	/// Gets the result language for the given id.
	/// </summary>
	public LocalisationResultLanguage GetResultLanguage(string languageId)
	{
		// Returns null when the language is not loaded, so callers must Load first.
		m_ResultLanguagesById.TryGetValue(languageId, out var language);
		return language;
	}

	/// <summary>
	/// Returns all table ids.
	/// </summary>
	public IEnumerable<string> GetTableIds()
	{
		return m_SourceLanguage.Ref()?.TableIds;
	}

	/// <summary>
	/// Returns all source tables across all languages.
	/// </summary>
	public IEnumerable<BaseLocalisationSourceTable> GetAllSourceTables()
	{
		var tables = m_SourceLanguage.Ref()?.Tables.OfType<BaseLocalisationSourceTable>();
		return tables ?? Enumerable.Empty<BaseLocalisationSourceTable>();
	}

	/// <summary>
	/// Returns the source table with the given id.
	/// </summary>
	public bool TryGetSourceTable(string tableId, out BaseLocalisationSourceTable table)
	{
		table = null;
		return m_SourceLanguage.Ref()?.TryGetTable(tableId, out table) ?? false;
	}

	/// <summary>
	/// Returns all result tables across all languages.
	/// </summary>
	public IEnumerable<LocalisationResultTable> GetAllResultTables()
	{
		// This throws if no source language is assigned, and yields null for pairs whose table or
		// language is not loaded.
		foreach (var tableId in this.SourceLanguage.TableIds)
		{
			foreach (var languageId in this.ResultLanguageIds)
			{
				yield return this.GetResultTable(tableId, languageId);
			}
		}
	}

	/// <summary>
	/// Returns all result tables with the given table id.
	/// </summary>
	public IEnumerable<LocalisationResultTable> GetAllResultTables(string tableId)
	{
		foreach (var languageId in this.ResultLanguageIds)
		{
			yield return this.GetResultTable(tableId, languageId);
		}
	}

	/// <summary>
	/// Tries get the result table with the given id.
	/// </summary>
	public bool TryGetResultTable(string tableId, string languageId, out LocalisationResultTable table)
	{
		var language = this.GetResultLanguage(languageId);
		// This is a linear search by table id; the result is null when the language is not loaded
		// or the table is missing.
		var found = language.Ref()?.Tables.FirstOrDefault(t => t.Id == tableId);
		table = found as LocalisationResultTable;
		return table != null;
	}

	/// <summary>
	/// Gets the result table with the given id.
	/// Returns null if it can't be found.
	/// </summary>
	public LocalisationResultTable GetResultTable(string tableId, string languageId)
	{
		TryGetResultTable(tableId, languageId, out var table);
		return table;
	}

	/// <summary>
	/// Returns all entry ids in the database.
	/// Aka all text ids.
	/// </summary>
	public IEnumerable<string> GetAllEntryIds()
	{
		return m_SourceLanguage.Ref()?.EntryIds;
	}

	/// <summary>
	/// Returns all entry ids in the given table.
	/// </summary>
	public IEnumerable<string> GetEntryIds(string tableId)
	{
		if (m_SourceLanguage == null)
			yield break;

		// Find table
		if (!m_SourceLanguage.TryGetTable(tableId, out BaseLocalisationSourceTable table))
			yield break;

		foreach (var id in table.AllIds)
			yield return id;
	}

	/// <summary>
	/// Returns the table that contains the entry with the given id.
	/// Returns null if the entry exist in no table.
	/// </summary>
	public LocalisationSourceTable FindSourceTableContainingEntry(string id)
	{
		// Returns the first table that holds the id; if the same id is in two tables, the earlier
		// one wins.
		var tables = m_SourceLanguage.Ref()?.Tables;
		if (tables == null)
			return null;
		
		foreach (var table in tables)
		{
			if (table.AllIds.Contains(id))
				return table as LocalisationSourceTable;
		}

		return null;
	}

	/// <summary>
	/// Returns the table that contains the entry with the given id.
	/// Returns null if the entry exist in no table.
	/// </summary>
	public LocalisationResultTable FindResultTableContainingEntry(string id, string languageId)
	{
		var language = this.GetResultLanguage(languageId);
		if (language == null)
			return null;

		var tables = language.Tables;
		if (tables == null)
			return null;
		
		foreach (var table in tables)
		{
			if (table.AllIds.Contains(id))
				return table as LocalisationResultTable;
		}

		return null;
	}

	/// <summary>
	/// Attempts to get the entry with the given id and language.
	/// </summary>
	public bool TryGetEntry(string id, string languageId, out string text, out string timestamp)
	{
		text = null;
		timestamp = null;

		// The source language is matched by id before result languages, so a result language
		// sharing that id is never reached.
		if (this.SourceLanguageId == languageId)
		{
			return m_SourceLanguage.Ref()?.TryGetEntry(id, out text, out timestamp, out _) ?? false;
		}
		else
		{
			return this.GetResultLanguage(languageId).Ref()?.TryGetEntry(id, out text, out timestamp) ?? false;
		}
	}

	/// <summary>
	/// Attempts to get the text with the given id and language.
	/// </summary>
	public string GetText(string id, string languageId)
	{
		if (this.SourceLanguageId == languageId)
		{
			return m_SourceLanguage.Ref()?.GetText(id);
		}
		else
		{
			return this.GetResultLanguage(languageId).Ref()?.GetText(id);
		}
	}

	/// <summary>
	/// Returns if the given entry is flagged to not be translated.
	/// </summary>
	public bool IsEntryNotToBeTranslated(string id)
	{
		var table = this.FindSourceTableContainingEntry(id);
		if (table == null)
			return false;

		return table.IsNotToBeTranslated(id);
	}

	/// <summary>
	/// Attempts to get the source entry for the given id.
	/// </summary>
	public bool TryGetSource(string id, out string text, out string timestamp, out string note)
	{
		text = null;
		timestamp = null;
		note = null;
		return m_SourceLanguage.Ref()?.TryGetEntry(id, out text, out timestamp, out note) ?? false;
	}

	/// <summary>
	/// Gets the current timestamp format.
	/// </summary>
	public static string GetTimestamp() => DateTime.UtcNow.ToString("yy-MM-dd.HH-mm");

	/// <summary>
	/// Converts the given timestamp to a DateTime.
	/// </summary>
	public DateTime TimestampToDateTime(string timestamp)
	{
		// Empty or blank input maps to DateTime.MinValue rather than throwing.
		if (string.IsNullOrWhiteSpace(timestamp))
			return DateTime.MinValue;

		try
		{
			return DateTime.ParseExact(timestamp, "yy-MM-dd.HH-mm", CultureInfo.InvariantCulture);
		}
		catch (Exception)
		{
			Log.Error($"Exception while parsing timestamp: '{timestamp}'");
			// The error is logged and the exception rethrown, so callers still see a malformed
			// timestamp.
			throw;
		}
	}
	#endregion // Properties
}

/// <summary>
/// Contains all the logic for a table and its entries.
/// </summary>
public abstract class BaseLocalisationTable : ScriptableObject
{
#region Fields
	private string m_Id;

	[SerializeField] string m_LanguageId;
	#endregion // Fields

#region Properties
	public abstract bool IsSource { get; }
	public abstract bool IsResult { get; }
	public abstract int Count { get; }

	/// <summary>
	/// Gets the id of this table.
	/// </summary>
	public string Id
	{
		get
		{
			// Cache because object names are expensive
			if (string.IsNullOrEmpty(m_Id))
				m_Id = name;
			return m_Id;
		}
	}

	/// <summary>
	/// Gets the id of the language that owns this table.
	/// </summary>
	public string LanguageId { get => m_LanguageId; internal set => m_LanguageId = value; }
	public abstract IEnumerable<string> AllIds { get; }
	#endregion // Properties

#region Methods
	public abstract bool TryGetEntry(string id, out string text, out string timestamp);
	public abstract bool TryGetText(string id, out string text);
	protected static string GetTimestamp() => DateTime.UtcNow.ToString("yy-MM-dd.HH-mm");
	#endregion // Methods
}

/// <summary>
/// Represents the source table for textual data.
/// </summary>
public abstract class BaseLocalisationSourceTable : BaseLocalisationTable
{
#region Properties
	public override bool IsSource => true;
	public override bool IsResult => false;
	#endregion // Properties

#region methods
	public abstract bool TryGetEntry(string id, out string text, out string timestamp, out string note);

	/// <summary>
	/// Returns if the given id should ignored by translation.
	/// </summary>
	public virtual bool IsNotToBeTranslated(string id) => false;
	#endregion // methods
}

/// <summary>
/// Represents a non-source table.
/// </summary>
[CreateAssetMenu(menuName = "Scaffold/Localisation/Localisation: Result Table")]
public class LocalisationResultTable : BaseLocalisationTable
{
	[Serializable]
	private struct Entry
	{
		public string Id;
		public string Text;
		public string Timestamp;

		public Entry(string id, string text, string timestamp)
		{
			Id = id;
			Text = text;
			Timestamp = timestamp;
		}
	}

#region Fields
	[SerializeField] BaseLocalisationSourceTable m_Source;
	[SerializeField] List<Entry> m_Entries = new List<Entry>();
	#endregion // Fields

#region Properties
	public override bool IsSource => false;
	public override bool IsResult => true;
	public override int Count => m_Entries.Count;
	public BaseLocalisationSourceTable Source => m_Source;
	private int FindEntry(string id)
	{
		for (int i = 0; i < m_Entries.Count; i++)
		{
			if (m_Entries[i].Id == id)
				return i;
		}

		return -1;
	}
	public override IEnumerable<string> AllIds => m_Entries.Select(e => e.Id);
	#endregion // Properties

#region Methods
	public override bool TryGetEntry(string id, out string text, out string timestamp)
	{
		text = null;
		timestamp = null;
		// Linear search; the first entry with a matching id wins.
		var index = m_Entries.FindIndex(e => e.Id == id);
		if (index < 0)
			return false;

		text = m_Entries[index].Text;
		timestamp = m_Entries[index].Timestamp;
		return true;
	}

	public override bool TryGetText(string id, out string text)
	{
		return TryGetEntry(id, out text, out _);
	}
	#endregion // Methods
}

/// <summary>
/// Represents the source table.
/// </summary>
[CreateAssetMenu(menuName = "Scaffold/Localisation/Localisation: Source Table")]
public class LocalisationSourceTable : BaseLocalisationSourceTable
{
	[Serializable]
	private struct Entry
	{
		public string Id;
		public string Text;
		public string Timestamp;
		public string Note;
		public bool DoNotTranslate;

		public Entry(string id, string text, string timestamp, string note, bool doNotTranslate)
		{
			Id = id;
			Text = text;
			Timestamp = timestamp;
			Note = note;
			DoNotTranslate = doNotTranslate;
		}
	}

#region Fields
	[SerializeField] List<Entry> m_Entries = new List<Entry>();
	#endregion // Fields

#region Properties
	public override bool IsSource => true;
	public override bool IsResult => false;
	public override int Count => m_Entries.Count;
	public override IEnumerable<string> AllIds => m_Entries.Select(e => e.Id);
	#endregion // Properties

#region Methods
	public override bool TryGetEntry(string id, out string text, out string timestamp)
	{
		return TryGetEntry(id, out text, out timestamp, out _);
	}

	public override bool TryGetEntry(string id, out string text, out string timestamp, out string note)
	{
		text = null;
		timestamp = null;
		note = null;
		// Linear search; if ids repeat, only the first entry with that id is ever returned.
		var index = m_Entries.FindIndex(e => e.Id == id);
		if (index < 0)
			return false;

		text = m_Entries[index].Text;
		timestamp = m_Entries[index].Timestamp;
		note = m_Entries[index].Note;
		return true;
	}

	public override bool TryGetText(string id, out string text)
	{
		return TryGetEntry(id, out text, out _, out _);
	}

	/// <summary>
	/// Unknown ids count as translatable.
	/// </summary>
	public override bool IsNotToBeTranslated(string id)
	{
		var index = this.FindEntry(id);
		if (index < 0)
			return false;

		return m_Entries[index].DoNotTranslate;
	}

	private int FindEntry(string id)
	{
		for (int i = 0; i < m_Entries.Count; i++)
		{
			if (m_Entries[i].Id == id)
				return i;
		}

		return -1;
	}
	#endregion // Methods
}

}
