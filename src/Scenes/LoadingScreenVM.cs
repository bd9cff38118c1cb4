/*
 * Drives a loading-screen UI from a loading-screen manager service. In Start it subscribes to the
 * manager's show, hide and change events, and in OnDestroy it removes the same handlers. Showing
 * and Hiding play the showable's show or hide animation. Hidden and Changed call Sync, which turns
 * the canvas on or off to match the manager's IsVisible and copies alpha, progress and status
 * text.
 */
using TMPro;

using UnityEngine;
using UnityEngine.UI;

using Scaffold.UI;

namespace Scaffold.Scenes
{
	public class LoadingScreenVM : MonoBehaviour
	{
		[SerializeField]
		private Canvas m_Canvas;

		[SerializeField]
		private UIShowable m_Showable;

		[SerializeField]
		private CanvasGroup m_CanvasGroup;

		[SerializeField]
		private Slider m_ProgressBar;

		[SerializeField]
		private TMP_Text m_StatusLabel;

		private ServiceRef<ILoadingScreenManager> m_LoadingScreenManager;

		/// <summary>
		/// The canvas stays inactive until Sync sees the manager report visible.
		/// </summary>
		protected void Awake()
		{
			m_Canvas.Ref()?.gameObject.SetActive(false);
		}

		protected void Start()
		{
			// When no manager is found, no events are hooked and the UI stays hidden for good.
			if (m_LoadingScreenManager.Ref != null)
			{
				m_LoadingScreenManager.Ref.Showing += LoadingScreen_Showing;
				m_LoadingScreenManager.Ref.Shown += LoadingScreen_Shown;
				m_LoadingScreenManager.Ref.Hiding += LoadingScreen_Hiding;
				m_LoadingScreenManager.Ref.Hidden += LoadingScreen_Hidden;
				m_LoadingScreenManager.Ref.Changed += LoadingScreen_Changed;
			}

			// Starts fully transparent and hidden, so the first Showing event animates in from
			// nothing.
			m_CanvasGroup.Ref()?.SetAlpha(0);
			m_Showable.Ref()?.Hide(true);
		}

		protected void OnDestroy()
		{
			if (m_LoadingScreenManager.Ref != null)
			{
				m_LoadingScreenManager.Ref.Showing -= LoadingScreen_Showing;
				m_LoadingScreenManager.Ref.Shown -= LoadingScreen_Shown;
				m_LoadingScreenManager.Ref.Hiding -= LoadingScreen_Hiding;
				m_LoadingScreenManager.Ref.Hidden -= LoadingScreen_Hidden;
				m_LoadingScreenManager.Ref.Changed -= LoadingScreen_Changed;
			}
		}

		private void LoadingScreen_Showing() => m_Showable.Ref()?.Show(false);

		private void LoadingScreen_Shown()
		{
		}

		private void LoadingScreen_Hiding() => m_Showable.Ref()?.Hide(false);

		private void LoadingScreen_Hidden()
		{
			// Hack: Hide UI if LoadingScreen_Hiding was triggered by calling LoadingScreen.Hide()
			// directly without also setting LoadingScreen.IsVisible to false
			Sync();
		}

		private void LoadingScreen_Changed()
		{
			Sync();
		}

		/// <summary>
		/// The alpha, progress and status values are copied only while visible, so a hidden screen
		/// keeps its last values until it is next shown.
		/// </summary>
		private void Sync()
		{
			if (m_LoadingScreenManager.Ref != null)
			{
				bool isVisible = m_LoadingScreenManager.Ref.IsVisible;

				m_Canvas.Ref()?.gameObject.SetActive(isVisible);

				if (isVisible)
				{
					m_CanvasGroup.SetAlpha(m_LoadingScreenManager.Ref.Alpha);
					m_ProgressBar.SetValue(m_LoadingScreenManager.Ref.Progress);
					m_StatusLabel.Ref()?.SetText(m_LoadingScreenManager.Ref.StatusLabel);
				}
			}
		}
	}
}
