/*
 * Holds a serialized, ordered list of Achievement assets and answers lookups by Id, reading each
 * entry through Ref() with a null-conditional.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scaffold.Achievements
{
	[CreateAssetMenu(menuName = "Scaffold/Achievements/Achievement List")]
	public class AchievementList : ScriptableObject
	{
		// properties ----------------------------------------

		public	int						Count					=> m_Achievements.Count;
		/// <summary>
		/// Yields one Id per list slot, in list order, with null where Ref() gives null, so Count
		/// and AllIds stay the same length.
		/// </summary>
		public	IEnumerable<string>		AllIds					=> m_Achievements.Select(a => a.Ref()?.Id);
		public	IEnumerable<Achievement> All					=> m_Achievements;

		// public methods ------------------------------------
		
		public Achievement GetById(string achievementId)		{ return m_Achievements.FirstOrDefault(a => a.Ref()?.Id == achievementId); }
		
		// serialized fields -----------------------------------

		[SerializeField] private	List<Achievement>		m_Achievements;
	}
}
