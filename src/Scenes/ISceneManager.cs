/*
 * Declares the scene service, which moves between scene contexts. Its events, declared from
 * ContextChanging through CanUnload, Unloading, Loading, Progress, Loaded and CanResume to
 * ContextChanged, let listeners follow a context change, and the ReadyCheck arguments are passed
 * to the two Can events. A change starts either asynchronously, returning a CustomYieldInstruction
 * that a coroutine can wait on, or immediately. BootstrapScenes is a separate entry that also
 * takes a context.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Scaffold.Scenes {
	public interface ISceneManager {
		event Action BootstrapCompleted;

		event Action ContextChanging;

		event Action<ReadyCheck> CanUnload;
		event Action<IEnumerable<SceneReference>> Unloading;
		event Action<IEnumerable<SceneReference>> Loading;
		event Action<SceneTransitionProgress> Progress;
		event Action<IEnumerable<SceneReference>> Loaded;

		event Action<ReadyCheck> CanResume;
		event Action ContextChanged;


		SceneContext Context { get; }

		IEnumerable<SceneReference> GlobalScenes { get; }
		IEnumerable<SceneReference> LoadedScenes { get; }
		IEnumerable<SceneReference> AllScenes { get; }

		bool IsBootstrapping { get; }
		bool IsContextChanging { get; }

		string StatusInfo { get; set; }

		int LoadingScreenId { get; }

		bool BootstrapScenes(SceneContext context, SceneReference[] additionalScenes);
		
		/// <summary>
		/// additionalScenes and onComplete default to null, retainCommon to false and
		/// loadingScreenId to 0.
		/// </summary>
		CustomYieldInstruction LoadContextAsync(SceneContext context, SceneReference[] additionalScenes = null, Action onComplete = null, bool retainCommon = false, int loadingScreenId = 0);
		bool LoadContextImmediate(SceneContext context, SceneReference[] additionalScenes = null);
	}

}
