/*
 * Runs the splash screens in order after a real-time delay. It turns each one on, waits for its
 * coroutine to finish and turns it off again. Then it asks the scene manager to load the next
 * context, passing LoadingScreenId.
 */
using System.Collections;

using Scaffold.Scenes;

using UnityEngine;

namespace Scaffold.SplashScreen
{
	internal sealed class SplashSequenceVM : MonoBehaviour
	{
		[SerializeField]
		private float m_StartDelay = 1f;

		[SerializeField]
		private SplashScreenVM[] m_Screens;

		[SerializeField]
		private SceneContext m_NextContext;

		[SerializeField]
		private int LoadingScreenId = -1;

		private void Awake()
		{
			// Every screen starts inactive, so none is visible before its turn.
			foreach (var screen in m_Screens)
			{
				screen.Ref()?.gameObject.SetActive(false);
			}
		}

		private IEnumerator Start()
		{
			yield return new WaitForSecondsRealtime(m_StartDelay);

			foreach (var screen in m_Screens)
			{
				if (screen == null)
				{
					continue;
				}

				screen.gameObject.SetActive(true);

				// Yielding the nested coroutine makes Unity run it to the end before the loop goes
				// on, so screens never overlap.
				yield return screen.PlayScreen_Coroutine();

				screen.gameObject.SetActive(false);
			}

			Services.Get<ISceneManager>(true)?.LoadContextAsync(m_NextContext, null, null, false, LoadingScreenId);
		}
	}
}
