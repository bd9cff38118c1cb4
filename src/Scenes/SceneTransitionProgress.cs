/*
 * An immutable snapshot of a scene transition's progress, split into loading and initialising
 * values plus a status string.
 */
using UnityEngine;

namespace Scaffold.Scenes
{
	public readonly struct SceneTransitionProgress
	{
		public SceneTransitionProgress(
			float loadingProgress,
			float initialisingProgress,
			string statusInfo)
		{
			LoadingProgress = loadingProgress;
			InitialisingProgress = initialisingProgress;
			StatusInfo = statusInfo;
		}

		public float LoadingProgress { get; }
		public float InitialisingProgress { get; }
		/// <summary>
		/// Weights both phases equally, so loading 1.0 and initialising 0.4 give 0.7, with no
		/// clamping.
		/// </summary>
		public float TotalProgress => (LoadingProgress + InitialisingProgress) * 0.5f;
		public string StatusInfo { get; }
	}
}
