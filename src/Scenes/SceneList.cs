/*
 * A saved asset holding an ordered list of scene references, with lookup by scene ID.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Scaffold.Scenes
{
	[CreateAssetMenu(menuName = "Scaffold/Scenes/Scene List")]
	public class SceneList : ScriptableObject
	{
		[SerializeField]
		private List<SceneReference> m_Scenes = new();

		public IEnumerable<SceneReference> All
		{
			// Filters out empty entries, for GetByID and ContainsID too.
			get => m_Scenes.Where(s => s != null);
		}

		/// <summary>
		/// If IDs are repeated, the first in list order wins, and no match gives null.
		/// </summary>
		public SceneReference GetByID(string sceneID) => All.FirstOrDefault(scene => scene.SceneID == sceneID);

		public bool ContainsID(string sceneID) => All.Any(scene => scene.SceneID == sceneID);
	}
}
