/*
 * Source-language asset holding a serialized list of source tables, which the base class caches.
 * TryGetTable finds a table by Id, and TryGetEntry also returns an entry's timestamp and note.
 * Both search the list in order and stop at the first match.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scaffold.Localisation
{
	[CreateAssetMenu(menuName = "Scaffold/Localisation/Localisation: Source Language")]
	public class LocalisationSourceLanguage : BaseLocalisationLanguage
	{
		// properties ----------------------------------------

		public override		int							NumTables					=> m_Tables.Count;
		public override		IEnumerable<string>			TableIds					=> m_Tables.Select(t => t.name);

		public override		IEnumerable<BaseLocalisationTable> Tables			=> m_Tables;

		// public methods ------------------------------------
		
		public				bool TryGetTable			(string tableId, out BaseLocalisationSourceTable table)
		{
			// A null list entry gives a null Id through Ref(), so it can only match a null
			// tableId. In that case table is null and the call still reports false.
			table = m_Tables.FirstOrDefault(t => t.Ref()?.Id == tableId);
			return table != null;
		}
		
		public	override	int							NumEntries					=> m_Tables.Sum(t => t.Count);
		public	override	IEnumerable<string>			EntryIds					=> m_Tables.SelectMany(t => t.Ref()?.AllIds);

		public				bool TryGetEntry			(string entryId, out string text, out string timestamp, out string note)
		{
			text		= null;
			timestamp	= null;
			note		= null;

			foreach (BaseLocalisationSourceTable languageTable in m_Tables)
			{
				if (languageTable == null) continue;
				
				if (languageTable.TryGetEntry(entryId, out text, out timestamp, out note))
				{
					return true;
				}
			}
			
			return false;
		}

		// private fields ------------------------------------
	
		[SerializeField] private	List<BaseLocalisationSourceTable> m_Tables = new();
	}
}
