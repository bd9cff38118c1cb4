/*
 * Plays one splash screen: it fades a CanvasGroup in, holds it, then fades it out. The sequence
 * runs as a coroutine. All waits use real time and the tweens ignore time scale, so a paused game
 * does not stall it.
 */
using System.Collections;

using DG.Tweening;

using UnityEngine;

namespace Scaffold.SplashScreen
{
	internal sealed class SplashScreenVM : MonoBehaviour
	{
		[SerializeField]
		[Min(0)]
		private float m_FadeInDuration = 0.5f;

		[SerializeField]
		[Min(0)]
		private float m_FadeOutDuration = 0.5f;

		[SerializeField]
		[Min(0)]
		private float m_Duration = 2f;

		[SerializeField]
		private CanvasGroup m_CanvasGroup;

		/// <summary>
		/// Starts invisible from its first activation, so the fade-in always begins from alpha 0.
		/// </summary>
		private void Awake() => m_CanvasGroup.Ref()?.SetAlpha(0);

		/// <summary>
		/// With the defaults, 0.5 + 2 + 0.5 gives 3 real seconds per screen.
		/// </summary>
		public IEnumerator PlayScreen_Coroutine()
		{
			yield return FadeCanvasGroup_Coroutine(m_CanvasGroup, 1, m_FadeInDuration);
			yield return new WaitForSecondsRealtime(m_Duration);
			yield return FadeCanvasGroup_Coroutine(m_CanvasGroup, 0, m_FadeOutDuration);
		}

		private static IEnumerator FadeCanvasGroup_Coroutine(CanvasGroup cg, float target, float duration)
		{
			// A null CanvasGroup skips the fade and its wait, so only the hold remains.
			if (cg != null)
			{
				if (duration > 0)
				{
					// SetUpdate(true) makes the DOTween fade ignore Time.timeScale, and the
					// coroutine waits the same real duration rather than waiting on the tween
					// itself.
					cg.DOFade(target, duration).SetUpdate(true);
					yield return new WaitForSecondsRealtime(duration);
				}
				else
				{
					// A zero duration sets the alpha at once, with no wait.
					cg.alpha = target;
				}
			}
		}
	}
}
