/*
 * Base asset for one language. Subclasses supply the tables, and GetText answers lookups from a
 * flat id-to-text dictionary that BuildCache fills from every non-null table in Tables order.
 * OnEnable builds that cache when the asset loads. LanguageId falls back to the asset name when no
 * id is set, and then keeps it.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Scaffold.Localisation
{
	public abstract class BaseLocalisationLanguage : ScriptableObject
	{
		// properties ----------------------------------------

		public	string						LanguageId				=>  string.IsNullOrEmpty(m_Id) == false ? m_Id : m_Id = name;
		
		public	abstract int				NumTables				{ get; }
		public	abstract IEnumerable<string> TableIds				{ get; }

		public	abstract IEnumerable<BaseLocalisationTable>	Tables	{ get; }

		public	abstract int				NumEntries				{ get; }
		public	abstract IEnumerable<string> EntryIds				{ get; }

		// public methods ------------------------------------

		public	string						GetText					(string entryId)
		{
			// Sanity check
			if (entryId == null) return null;
			if (m_Cache == null) BuildCache();
			if (m_Cache == null) return null;
			
			// Return the text
			m_Cache.TryGetValue(entryId, out string result);
			// An unknown id leaves result at null, so a missing entry and an entry whose text is
			// null both return null.
			return result;
		}

		// protected methods ------------------------------------

		protected						BaseLocalisationLanguage()		{}
	
		protected virtual	void		OnEnable()						{ BuildCache(); }
		
		protected			void		BuildCache()
		{
			// Build the cache from the tables
			m_Cache.Clear();
        
			foreach (BaseLocalisationTable languageTable in Tables)
			{
				if (languageTable == null) continue;
            
				foreach (string entryId in languageTable.AllIds)
				{
					languageTable.TryGetEntry(entryId, out string text, out _);
                
					// For a repeated id, TryAdd keeps the text from the earlier table and the
					// later one is only logged.
					if (m_Cache.TryAdd(entryId, text) == false)
					{
						Log.Error($"Localisation id already cached: {entryId}", this);
					}
				}
			}
		}

		private		string											m_Id;

		// private fields ------------------------------------
	
		private		readonly Dictionary<string, string>				m_Cache					= new();
	}
}
