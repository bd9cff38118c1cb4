/*
 * A saved asset that groups scene lists into global and non-global sets and names one active
 * scene.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Scaffold.Scenes
{
	[CreateAssetMenu(menuName = "Scaffold/Scenes/Scene Context")]
	public class SceneContext : ScriptableObject
	{
		[SerializeField]
		private List<SceneList> m_GlobalScenes = new();

		[SerializeField]
		private List<SceneList> m_NonGlobalScenes = new();

		[SerializeField]
		private SceneReference m_ActiveScene;

		public IEnumerable<SceneReference> AllScenes => GlobalScenes.Concat(NonGlobalScenes);

		/// <summary>
		/// Null list entries are skipped, and each list gives its own non-null scenes in order.
		/// AllScenes lists every global scene before any non-global one.
		/// </summary>
		public IEnumerable<SceneReference> GlobalScenes => m_GlobalScenes.Where(sl => sl != null).SelectMany(s => s.Ref()?.All);

		public IEnumerable<SceneReference> NonGlobalScenes => m_NonGlobalScenes.Where(sl => sl != null).SelectMany(s => s.Ref()?.All);

		public SceneReference ActiveScene => m_ActiveScene;
	}
}
