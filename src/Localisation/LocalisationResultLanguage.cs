/*
 * Result-language asset backed by a serialized list of result tables, which the base class caches
 * from. Its own TryGetEntry also returns the entry's timestamp and searches the tables in list
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scaffold.Localisation
{
	[CreateAssetMenu(menuName = "Scaffold/Localisation/Localisation: Result Language")]
	public class LocalisationResultLanguage : BaseLocalisationLanguage
	{
		// properties ----------------------------------------

		public override		int							NumTables					=> m_Tables.Count;
		public override		IEnumerable<string>			TableIds					=> m_Tables.Select(t => t.name);

		public override		IEnumerable<BaseLocalisationTable> Tables				=> m_Tables;

		public override		int							NumEntries					=> m_Tables.Sum(t => t.Count);
		public override		IEnumerable<string>			EntryIds					=> m_Tables.SelectMany(t => t.AllIds);
		
		// public methods ------------------------------------

		public				bool TryGetEntry			(string id, out string text, out string timestamp)
		{
			text		= null;
			timestamp	= null;

			foreach (LocalisationResultTable languageTable in m_Tables)
			{
				if (languageTable == null) continue;
				
				// The first table holding the id wins. Each table tried writes the out values
				// directly, so on a miss they hold whatever the last tried table set.
				if (languageTable.TryGetEntry(id, out text, out timestamp))
				{
					return true;
				}
			}
			
			return false;
		}
		
		// private fields ------------------------------------
	
		[SerializeField] private	List<LocalisationResultTable> m_Tables = new();
	}
}
