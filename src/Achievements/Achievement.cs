/*
 * Defines an achievement as a ScriptableObject asset that exposes its serialized title,
 * description, icons and hidden flag read-only. Its Id is the asset's name, so renaming the asset
 * changes the Id.
 */
using UnityEngine;

namespace Scaffold.Achievements
{
	[CreateAssetMenu(menuName = "Scaffold/Achievements/Achievement")]
	public class Achievement : ScriptableObject
	{
		// properties ----------------------------------------

		public	string	Id										=> name;
		public	string	Title									=> m_Title;
		public	string	Description								=> m_Description;
		/// <summary>
		/// Icon for the state before completion; CompletedIcon replaces it once the achievement is
		/// complete.
		/// </summary>
		public	Sprite	UncompletedIcon							=> m_UncompletedIcon;
		public	Sprite	CompletedIcon							=> m_CompletedIcon;
		public	bool	IsHidden								=> m_IsHidden;

		// serialized fields -----------------------------------

		[SerializeField] private	string		m_Title;
		[SerializeField] private	string		m_Description;
		
		[SerializeField] private	Sprite		m_UncompletedIcon;
		[SerializeField] private	Sprite		m_CompletedIcon;

		[SerializeField] private	bool		m_IsHidden;
	}
}
