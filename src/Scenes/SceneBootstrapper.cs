/*
 * Bootstraps the scene setup from a scene context once, at launch. Only an instance that wakes on
 * frame 0 acts, and only the first such one, because a static flag records the run. The mode picks
 * editor, build or both. When it runs, the bootstrapper can unload its own scene in Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Scaffold.Scenes
{
	/// <summary>
	/// The lowest execution order makes this Awake run before the Awake of scripts with a later
	/// order.
	/// </summary>
	[DefaultExecutionOrder(int.MinValue)]
	internal sealed class SceneBootstrapper : MonoBehaviour
	{
		private enum Modes
		{
			EditorAndBuild,
			EditorOnly,
			BuildOnly,
		}

		[SerializeField]
		private bool m_UnloadScene;

		[SerializeField]
		private Modes m_Mode;

		[SerializeField]
		private SceneContext m_Context;

		[SerializeField]
		private SceneReference[] m_AdditionalScenes;

		private bool m_IsRunning;

		private static bool ms_HasRun;

		private void Awake()
		{
			if (m_Context == null)
			{
				return;
			}

			// Both checks together mean that loading this scene later, or a second bootstrapper in
			// the launch scenes, does nothing.
			if (ms_HasRun || Time.frameCount != 0)
			{
				return;
			}

			m_IsRunning = m_Mode switch
			{
				Modes.EditorOnly => Application.isEditor,
				Modes.BuildOnly => !Application.isEditor,
				Modes.EditorAndBuild => true,
				_ => false
			};

			if (m_IsRunning)
			{
				ms_HasRun = true;

				Services.Get<ISceneManager>(false)
					.BootstrapScenes(m_Context, m_AdditionalScenes);
			}
		}

		private void Start()
		{
			// m_IsRunning is set only by an Awake that bootstrapped, so no other instance unloads
			// its scene.
			if (m_IsRunning && m_UnloadScene)
			{
				UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(gameObject.scene);
			}
		}
	}
}
