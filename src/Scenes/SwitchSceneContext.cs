/*
 * Asks the scene manager service to load a scene context, plus extra scenes, each time the object
 * is enabled.
 */
using UnityEngine;

using Scaffold.Scenes;


namespace Scaffold.Scenes
{
	public sealed class SwitchSceneContext : MonoBehaviour
	{
		[SerializeField]
		private SceneContext m_Context;

		[SerializeField]
		private SceneReference[] m_AdditionalScenes;

		[Tooltip("If true, any scenes that are currently loaded but are also in the new context, will not be unloaded.\n" +
				 "If false, all non-global scenes will be unloaded before loading the new context.")]
		[SerializeField]
		private bool m_RetainCommon;

		private void OnEnable()
		{
			// This runs on every enable, not only the first, so turning the object off and on
			// again asks for the load again. With no scene manager, nothing happens.
			Services.Get<ISceneManager>(false)?.LoadContextAsync(m_Context, m_AdditionalScenes, null, m_RetainCommon, 0);
		}
	}
}
