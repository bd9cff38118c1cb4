/*
 * Creates one scene manager before the first scene loads and uses it to move the game between
 * scene contexts. BootstrapScenes, called on frame zero, loads a context's scenes directly. Later
 * requests queued by LoadContextAsync are handled one at a time by Loader_Coroutine. For each
 * request it asks listeners through ReadyCheck whether it may unload, unloads the old scenes,
 * loads the new ones with activation held back, activates them, and merges the global scenes into
 * one shared "[Globals]" scene. It then waits for a resume check before setting the context and
 * completing the task. Events are raised at each stage, Progress reports load and activation
 * fractions, and Time.timeScale stays at zero from unloading until the resume check passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using USceneManager = UnityEngine.SceneManagement.SceneManager;
using Scene = UnityEngine.SceneManagement.Scene;
using LoadSceneMode = UnityEngine.SceneManagement.LoadSceneMode;

namespace Scaffold.Scenes
{
    public class SceneManager : MonoBehaviour, ISceneManager
    {
        /// <summary>
        /// Static, so it belongs to no single instance. EnsureGlobalSceneExists creates it lazily,
        /// and every merged global scene ends up inside it.
        /// </summary>
        private static Scene ms_GlobalScene;

        /// <summary>
        /// Only bootstrap clears this set; the loader only adds to it. Global scenes are therefore
        /// never part of scenesToUnload and stay loaded across context changes.
        /// </summary>
        private readonly HashSet<SceneReference> m_GlobalScenes = new HashSet<SceneReference>();
        /// <summary>
        /// Non-global scenes of the current context; scenesToUnload is taken from this set at the
        /// start of each task.
        /// </summary>
        private readonly HashSet<SceneReference> m_LoadedScenes = new HashSet<SceneReference>();
        /// <summary>
        /// Pending context changes in first-in, first-out order. BootstrapScenes refuses to run
        /// while anything is queued.
        /// </summary>
        private readonly Queue<Task> m_Tasks = new Queue<Task>();
        private SceneContext m_Context;
        /// <summary>
        /// Starts as Waiting, the enum's first and default member, so IsContextChanging is false
        /// before the loader has run.
        /// </summary>
        private States m_State;
        /// <summary>
        /// True from the BootstrapScenes call until just before BootstrapCompleted is raised.
        /// </summary>
        private bool m_IsBootstrapping;


        //////////////////////////////////////////////////
        // Initialisation //
        //////////////////////////////////////////////////

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void Initialise()
        {
            // Instantiate scene manager
            GameObject container = new GameObject("[Scenes]");
            // Keeps the manager alive through non-additive loads, such as the first scene
            // LoadContextImmediate loads in Single mode.
            DontDestroyOnLoad(container);

            GameObject go = new GameObject(nameof(SceneManager));
            go.transform.SetParent(container.transform);
            // Adding the component runs its Awake at once, which registers it as the ISceneManager
            // service; its Start later launches the loader.
            go.AddComponent<SceneManager>();

            // Create global scene, if it doesn't exist
            EnsureGlobalSceneExists();
        }


        //////////////////////////////////////////////////
        // Properties //
        //////////////////////////////////////////////////

        /// <inheritdoc />
        public SceneContext Context => m_Context;

        /// <inheritdoc />
        public IEnumerable<SceneReference> GlobalScenes => m_GlobalScenes;

        /// <inheritdoc />
        public IEnumerable<SceneReference> LoadedScenes => m_LoadedScenes;

        /// <inheritdoc />
        public IEnumerable<SceneReference> AllScenes => GlobalScenes.Concat(LoadedScenes);

        /// <inheritdoc />
        public bool IsBootstrapping => m_IsBootstrapping;

        /// <inheritdoc />
        public bool IsContextChanging => m_State != States.Waiting;

        /// <inheritdoc />
        public string StatusInfo { get; set; }

        /// <inheritdoc />
        public int LoadingScreenId { get; private set; }


        //////////////////////////////////////////////////
        // Events //
        //////////////////////////////////////////////////

        /// <inheritdoc />
        /// <seealso cref="BootstrapScenes"/>
        public event Action BootstrapCompleted;

        /// <inheritdoc />
        /// <seealso cref="LoadContextAsync"/>
        public event Action ContextChanging;

        /// <inheritdoc />
        /// <seealso cref="LoadContextAsync"/>
        public event Action<ReadyCheck> CanUnload;

        /// <inheritdoc />
        /// <seealso cref="LoadContextAsync"/>
        public event Action<IEnumerable<SceneReference>> Unloading;

        /// <inheritdoc />
        /// <seealso cref="LoadContextAsync"/>
        public event Action<IEnumerable<SceneReference>> Loading;

        /// <inheritdoc />
        public event Action<SceneTransitionProgress> Progress;

        /// <inheritdoc />
        /// <seealso cref="LoadContextAsync"/>
        public event Action<IEnumerable<SceneReference>> Loaded;

        /// <inheritdoc />
        /// <seealso cref="LoadContextAsync"/>
        public event Action<ReadyCheck> CanResume;

        /// <inheritdoc />
        /// <seealso cref="LoadContextAsync"/>
        public event Action ContextChanged;


        //////////////////////////////////////////////////
        // Methods //
        //////////////////////////////////////////////////

        /// <inheritdoc />
        public bool BootstrapScenes(SceneContext context, params SceneReference[] additionalScenes)
        {
            // We want to bootstrap only during the first frame, and only if we don't have any tasks scheduled
            if (Time.frameCount == 0 && !m_Tasks.Any())
            {
                // Set before StartCoroutine, because the coroutine runs synchronously up to its
                // first yield and listeners may query IsBootstrapping meanwhile.
                m_IsBootstrapping = true;
                StartCoroutine(Bootstrapper_Coroutine(context, additionalScenes));
                return true;
            }

            // Otherwise bootstrap has failed
            return false;
        }

        /// <inheritdoc />
        public CustomYieldInstruction LoadContextAsync(SceneContext context, SceneReference[] additionalScenes = null, Action onComplete = null, bool retainCommon = false, int loadingScreenId = 0)
        {
            // Returning null still lets a caller yield on the result; Unity treats yield return
            // null as a one-frame wait.
            if (context == null)
            {
                Log.Error("Cannot set a null context", this);
                return null;
            }

            // Schedule task
            Log.Important($"Setting context: '<b>{context.name}</b>' | {nameof(retainCommon)}={retainCommon}\n" +
                $"Global scenes:\n{ToString(context.GlobalScenes.ToArray(), "- ")}\n\nNon-global scenes:\n{ToString(context.NonGlobalScenes.ToArray(), "- ")}\n\nAdditional scenes:\n{ToString(additionalScenes, "- ")}\n\n",
                this, context);
            // The task is a CustomYieldInstruction, so a caller can yield on it until
            // Loader_Coroutine calls SetCompleted; onComplete runs at that moment.
            Task task = new Task(context, additionalScenes, onComplete, retainCommon, loadingScreenId);
            // Nothing loads here; the loader dequeues this on a later frame, after any tasks
            // queued before it.
            m_Tasks.Enqueue(task);
            return task;
        }

        /// <inheritdoc />
        public bool LoadContextImmediate(SceneContext context, SceneReference[] additionalScenes = null)
        {
            // Returns false without touching the current context or the scene sets.
            if (context == null)
            {
                return false;
            }

            // The global set and the task queue are left as they are, and no global merge happens
            // on this path.
            m_LoadedScenes.Clear();
            // The default mode is Single, so the first allowed scene replaces every open scene and
            // each later one is added. For example, with A disallowed and then B and C, B loads as
            // Single and C as Additive.
            LoadSceneMode mode = default;

            foreach (SceneReference scene in context.AllScenes.Concat(additionalScenes ?? Array.Empty<SceneReference>()))
            {
                if (!scene.IsAllowed)
                {
                    Log.Important($"Not loading scene: {scene.Path}");
                    continue;
                }

                // LoadScene completes on the next frame, yet m_LoadedScenes and m_Context are
                // updated now.
                USceneManager.LoadScene(scene.Path, mode);
                mode = LoadSceneMode.Additive;

                m_LoadedScenes.Add(scene);
            }

            m_Context = context;
            return true;
        }

        private static void EnsureGlobalSceneExists()
        {
            // A default Scene struct is not valid, so the first call creates the empty scene and
            // later calls reuse it.
            if (!ms_GlobalScene.IsValid())
            {
                ms_GlobalScene = USceneManager.CreateScene("[Globals]");
            }
        }


        //////////////////////////////////////////////////
        // Coroutines //
        //////////////////////////////////////////////////

        /// <summary>
        /// Performs scene bootstrapping.
        /// </summary>
        private IEnumerator Bootstrapper_Coroutine(SceneContext context, params SceneReference[] scenes)
        {
            // The merge step further down needs the target scene to exist.
            EnsureGlobalSceneExists();

            // Collect scenes
            SceneReference[] globalScenes = context.GlobalScenes.Distinct().ToArray();
            // Additional scenes count as non-global. Distinct relies on SceneReference's own
            // equality, and the third Distinct drops a scene listed both as global and non-global.
            SceneReference[] nonGlobalScenes = context.NonGlobalScenes.Concat(scenes).Distinct().ToArray();
            SceneReference[] allScenes = globalScenes.Concat(nonGlobalScenes).Distinct().ToArray();

            // Give time for 'USceneManager.GetActiveScene()' to register the first scene
            yield return null;

            // Load scenes
            foreach (SceneReference scene in allScenes)
            {
                // Scenes already open are not loaded a second time.
                if (scene.IsLoaded)
                {
                    continue;
                }

                if (!scene.IsAllowed)
                {
                    Log.Important($"Not loading scene: {scene.Path}");
                    continue;
                }

                // All loads are additive and finish on a later frame, which the next yield waits
                // for.
                USceneManager.LoadScene(scene.Path, LoadSceneMode.Additive);
            }

            // Collect loaded scenes
            m_GlobalScenes.Clear();
            // The sets are filled before the loads finish and include scenes that were already
            // open; disallowed scenes are left out.
            m_GlobalScenes.UnionWith(globalScenes.Where(s => s.IsAllowed));
            m_LoadedScenes.Clear();
            m_LoadedScenes.UnionWith(nonGlobalScenes.Where(s => s.IsAllowed));

            // Wait until scenes are actually loaded, so we can manipulate them
            yield return null;

            // Merge global scenes
            foreach (SceneReference scene in globalScenes)
            {
                // An invalid result means the scene is not loaded, so it is skipped rather than
                // merged.
                Scene loadedScene = USceneManager.GetSceneByPath(scene.Path);

                if (loadedScene.IsValid())
                {
                    // MergeScenes moves every GameObject into the global scene and removes the
                    // source scene. Afterwards only the reference in m_GlobalScenes remains.
                    USceneManager.MergeScenes(loadedScene, ms_GlobalScene);
                }
            }

            // Set active scene
            if (context.ActiveScene.IsValid)
            {
                // Looked up by path, since the active scene must be one that is now loaded.
                USceneManager.SetActiveScene(USceneManager.GetSceneByPath(context.ActiveScene.Path));
            }

            // Set context
            m_Context = context;

            // Bootstrap complete
            m_IsBootstrapping = false;
            // Raised at least two frames after BootstrapScenes returned true.
            BootstrapCompleted?.Invoke();
        }

        /// <summary>
        /// Handles loading task that have been scheduled via <see cref="LoadContextAsync"/>.
        /// </summary>
        private IEnumerator Loader_Coroutine()
        {
            // Give time for bootstrapper to run, if needed
            // NOTE: 'WaitForEndOfFrame` is used here to ensure we don't start processing tasks before the bootstrapper runs, if scheduled during 'Awake()'.
            yield return new WaitForEndOfFrame();

            // The global scene must exist before MergeGlobalScene_Coroutine runs for the first
            // task.
            EnsureGlobalSceneExists();

            // Execute task
            while (Application.isPlaying)
            {
                // Wait for task
                m_State = States.Waiting;
                // Polls once per frame while idle.
                while (!m_Tasks.Any())
                {
                    yield return null;
                }

                // Begin task
                m_State = States.UnloadReadyCheck;
                // Cleared so that status text from the previous task does not leak into this one's
                // progress reports.
                StatusInfo = null;
                Task task = m_Tasks.Dequeue();

                // Gather scenes
                SceneReference[] globalScenes = task.GlobalScenes.Distinct().ToArray();
                SceneReference[] nonGlobalScenes = task.NonGlobalScenes.Distinct().ToArray();
                SceneReference[] allScenes = globalScenes.Concat(nonGlobalScenes).Distinct().ToArray();
                
                // For example, with loaded {A,B,C} and new non-global scenes {B,D}: retaining
                // unloads {A,C}, and StartLoadingScenes later skips B as already tracked. Without
                // retaining, all three unload and B is loaded again alongside D.
                SceneReference[] scenesToUnload = task.RetainCommon
                    ? m_LoadedScenes.Except(nonGlobalScenes).ToArray()
                    : m_LoadedScenes.ToArray();

                // Exposed only while this task runs; it is set back to 0 after completion.
                LoadingScreenId = task.LoadingScreenId;

                // Unloading
                ContextChanging?.Invoke();
                // Any CanUnload listener can call Cancel to hold the transition; the check repeats
                // each frame until nobody cancels.
                yield return PerformReadyCheck_Coroutine(CanUnload);
                m_State = States.Unloading;
                Unloading?.Invoke(scenesToUnload);
                // Scaled time stops. The loader keeps advancing because it yields null and engine
                // operations rather than scaled waits.
                Time.timeScale = 0f;

                Progress?.Invoke(new SceneTransitionProgress(0f, 0f, StatusInfo));

                if (scenesToUnload.Any())
                {
                    // The set is trimmed only after the unloads report done.
                    yield return UnloadScenes_Coroutine(scenesToUnload);

                    // Clear loaded scenes
                    m_LoadedScenes.ExceptWith(scenesToUnload);
                }

                // Waits until assets from the unloaded scenes have been released.
                yield return Resources.UnloadUnusedAssets();

                // Loading
                m_State = States.Loading;
                // Listeners receive every scene of the new context, including those
                // StartLoadingScenes will skip because they are already loaded.
                Loading?.Invoke(allScenes);

                // ToList drains the lazy iterator so all loads start now. The list is walked again
                // for progress and activation, and without it each walk would start the loads
                // again.
                List<Operation> operations = StartLoadingScenes(allScenes).ToList();
                yield return LoadScenes_Coroutine(operations);

                Progress?.Invoke(new SceneTransitionProgress(1f, 0f, StatusInfo));

                // Activating
                m_State = States.Activating;
                // Scene activation happens here; loading alone stops short of it.
                yield return ActivateScenes_Coroutine(operations, task.Context.ActiveScene);

                // Gather scenes
                m_GlobalScenes.UnionWith(globalScenes.Where(s => s.IsLoaded));
                // The sets are updated after activation, so StartLoadingScenes for this task
                // compared against the old sets. Scenes that did not load are left out.
                m_LoadedScenes.UnionWith(nonGlobalScenes.Where(s => s?.IsLoaded == true));

                // Merge global scenes into a single scene
                yield return MergeGlobalScene_Coroutine(globalScenes);

                // Resuming
                m_State = States.ResumeReadyCheck;
                // Same polling as the unload check, still with timeScale at zero.
                yield return PerformReadyCheck_Coroutine(CanResume);

                // Finish
                m_State = States.Loaded;
                Time.timeScale = 1f;
                StatusInfo = null;

                // Final report with both fractions at 1 and no status text.
                Progress?.Invoke(new SceneTransitionProgress(1f, 1f, null));
                
                // Set context
                m_Context = task.Context;

                // Notify listeners
                Loaded?.Invoke(allScenes);
                // Listeners see the new Context, because m_Context was set just before.
                ContextChanged?.Invoke();

                // Lets callers yielding on the task resume and invokes their onComplete.
                task.SetCompleted();

                LoadingScreenId = 0;

                // Allows at least one frame between consecutive tasks.
                yield return null;
            }
        }

        /// <summary>
        /// One ReadyCheck is reused and reset before each pass, so a listener must cancel again
        /// every frame to keep waiting; a single cancelling listener is enough to hold. For
        /// example, if a listener cancels on two passes, the check yields twice and passes on the
        /// third. With no listeners it passes at once. Either way one more frame follows.
        /// </summary>
        private IEnumerator PerformReadyCheck_Coroutine(Action<ReadyCheck> handler)
        {
            ReadyCheck readyCheck = new ReadyCheck();
            while (true)
            {
                // Reset
                readyCheck.Reset();
                
                // Check
                handler?.Invoke(readyCheck);
                if (readyCheck.IsReady)
                {
                    break;
                }

                // Wait for next loop
                yield return null;
            }

            // Wait until we can safely progress
            yield return null;
        }

        /// <summary>
        /// Unloads a list of scenes and awaits completion.
        /// </summary>
        private IEnumerator UnloadScenes_Coroutine(IReadOnlyList<SceneReference> scenes)
        {
            List<Operation> operations = new List<Operation>();

            foreach (SceneReference sceneRef in scenes)
            {
                Scene scene = USceneManager.GetSceneByPath(sceneRef.Path);
                // Scenes that are not open have no roots to deactivate.
                if (!scene.isLoaded)
                    continue;

                GameObject[] rootObjects = scene.GetRootGameObjects();

                foreach (var rootObject in rootObjects)
                {
                    // Roots of every outgoing scene are switched off before any unload starts, so
                    // all of them stop at the same moment rather than scene by scene.
                    rootObject.SetActive(false);
                }
            }

            // Unload scenes
            foreach (SceneReference scene in scenes)
            {
                // Blank paths are skipped because they cannot name a scene to unload.
                if (string.IsNullOrWhiteSpace(scene.Path))
                {
                    continue;
                }

                // An exception is logged and that scene is left out of the wait list, so the
                // remaining unloads still proceed.
                try
                {
                    AsyncOperation operation = USceneManager.UnloadSceneAsync(scene.Path);
                    operations.Add(new Operation(scene, operation));
                }
                catch (Exception e)
                {
                    Log.Exception(e, this);
                }
            }

            // Wait for scenes to unload
            while (operations.Any(o => !o.AsyncOperation.isDone))
            {
                yield return null;
            }
        }
        
        /// <summary>Begins loading scenes, returning a list of <see cref="AsyncOperation"/></summary>
        private IEnumerable<Operation> StartLoadingScenes(IEnumerable<SceneReference> scenes)
        {
            // Load scenes
            foreach (SceneReference scene in scenes)
            {
                // Check scene is valid
                if (scene == null || !scene.IsValid)
                {
                    // For a null scene the message shows an empty ID.
                    Log.Error($"Ignoring invalid scene: '<b>{scene?.SceneID}</b>'", this);
                    continue;
                }

                // Check scene hasn't already been loaded
                if (!scene.IsAllowed || scene.IsLoaded || AllScenes.Contains(scene))
                {
                    continue;
                }

                // Load
                AsyncOperation operation = USceneManager.LoadSceneAsync(scene.Path, LoadSceneMode.Additive);
                // A null operation means the load could not start; the scene is logged and
                // skipped.
                if (operation == null)
                {
                    Log.Error($"Error loading scene: '<b>{scene.SceneID}</b>'", this);
                    continue;
                }

                // Configure operation
                operation.allowSceneActivation = false;
                // The iterator is lazy, so each load begins only as the caller enumerates it.
                yield return new Operation(scene, operation);
            }
        }

        /// <summary>
        /// Synchronises an asynchronous scene load to async operations.
        /// </summary>
        private IEnumerator LoadScenes_Coroutine(List<Operation> operations)
        {
            while (true) 
            {
                bool isComplete = true;
                float totalProgress = 0f;

                // Determine combined scene-load progress, which is capped at 0.9 per scene
                foreach (Operation operation in operations)
                {
                    var asyncOp = operation.AsyncOperation;

                    // 0.9 is where a load with activation held back stops, so reaching it counts
                    // as loaded.
                    if (asyncOp.progress < 0.9f)
                    {
                        isComplete = false;
                    }
                    totalProgress += asyncOp.progress;
                }

                // Normalise to operation count, so we can map to 0-1
                float normalisedProgress = Mathf.InverseLerp(0f, operations.Count * 0.9f, totalProgress);
                Progress?.Invoke(new SceneTransitionProgress(normalisedProgress, 0f, StatusInfo));

                // Break if complete, otherwise check next frame
                if (isComplete)
                {
                    break;
                }

                yield return null;
            }
        }

        /// <summary>
        /// Synchronises scene-activation to async operation activation.
        /// </summary>
        private IEnumerator ActivateScenes_Coroutine(List<Operation> operations, SceneReference activeScene)
        {
            List<GameObject> rootsToActivate = new List<GameObject>();

            // Runs as each scene finishes activating. It sets the requested active scene and
            // switches off that scene's active roots, recording them so all of them can be
            // switched on together at the end. Roots that were already inactive stay off.
            void OnCompleted(Operation operation)
            {
                Scene scene = USceneManager.GetSceneByPath(operation.Scene.Path);
                if (activeScene != null && activeScene.Path == scene.path)
                {
                    USceneManager.SetActiveScene(scene);
                }

                GameObject[] rootObjects = scene.GetRootGameObjects();
                foreach (var rootObject in rootObjects)
                {
                    if (rootObject.activeSelf)
                    {
                        rootsToActivate.Add(rootObject);
                        rootObject.SetActive(false);
                    }
                }
            }

            // Activate scenes
            foreach (Operation operation in operations)
            {
                // Subscribed before activation is allowed, so no completion is missed.
                operation.Completed += OnCompleted;
            }

            foreach (Operation operation in operations)
            {
                // Releases the loads held at 0.9 so the scenes can finish.
                operation.AsyncOperation.allowSceneActivation = true;
            }

            while (true)
            {
                bool isComplete = true;
                int completedOps = 0;

                // Count completed operations
                foreach (Operation operation in operations)
                {
                    var asyncOp = operation.AsyncOperation;
                    if (asyncOp.isDone)
                    {
                        completedOps++;
                    }
                    else
                    {
                        isComplete = false;
                    }
                }

                // Normalise to operation count, so we can map to 0-1
                float normalisedProgress = Mathf.InverseLerp(0f, operations.Count, completedOps);
                Progress?.Invoke(new SceneTransitionProgress(1f, normalisedProgress, StatusInfo));

                // Break if complete, otherwise check next frame
                if (isComplete)
                {
                    break;
                }

                yield return null;
            }

            foreach (Operation operation in operations)
            {
                // Unsubscribed so the local handler's captured list is not kept alive by the
                // operations.
                operation.Completed -= OnCompleted;
            }

            // Activate roots
            foreach (GameObject root in rootsToActivate)
            {
                // Roots from every new scene are switched back on only after all scenes have
                // activated.
                Extensions.Ref(root)?.SetActive(true);
            }
        }

        /// <summary>
        /// Merges all the scenes in the enumeration into a single scene for performance.
        /// </summary>
        private static IEnumerator MergeGlobalScene_Coroutine(IEnumerable<SceneReference> scenesList)
        {
            // The merge target must exist before any scene is moved into it.
            EnsureGlobalSceneExists();

            // Merge global scenes
            foreach (SceneReference scene in scenesList)
            {
                // Each scene is merged inside its own try, so one failure is logged without
                // stopping the rest.
                try
                {
                    Scene loadedScene = USceneManager.GetSceneByPath(scene.Path);

                    // Scenes merged in an earlier task have already been removed, so their lookup
                    // is invalid and they are skipped.
                    if (loadedScene.IsValid())
                    {
                        USceneManager.MergeScenes(loadedScene, ms_GlobalScene);
                    }
                }
                catch (Exception e)
                {
                    Log.Exception(e);
                }
            }

            // All work happens synchronously; the iterator form only lets the loader yield on it.
            yield break;
        }


        //////////////////////////////////////////////////
        // Event Handlers //
        //////////////////////////////////////////////////

        private void SceneManager_SceneLoaded(Scene scene, LoadSceneMode mode) { }

        private void SceneManager_SceneUnloaded(Scene scene) { }
        

        //////////////////////////////////////////////////
        // Overrides //
        //////////////////////////////////////////////////

        protected void Awake()
        {
            // Runs when Initialise adds the component, before any scene loads.
            Services.Register<ISceneManager>(this);
            USceneManager.sceneLoaded += SceneManager_SceneLoaded;
            USceneManager.sceneUnloaded += SceneManager_SceneUnloaded;
        }

        protected void Start()
        {
            // The loader's first step waits for end of frame, so a bootstrap requested during
            // Awake starts first.
            StartCoroutine(Loader_Coroutine());
        }

        protected void OnDestroy()
        {
            USceneManager.sceneLoaded -= SceneManager_SceneLoaded;
            USceneManager.sceneUnloaded -= SceneManager_SceneUnloaded;

            Services.Unregister<ISceneManager>(this);
        }


        //////////////////////////////////////////////////
        // Helpers //
        //////////////////////////////////////////////////


        private static string ToString(IReadOnlyCollection<SceneReference> scenes, string prefix = "- ", string suffix = "", string separator = "\n")
        {
            if (scenes == null)
            {
                return $"{prefix}<null>{suffix}";
            }

            if (!scenes.Any())
            {
                return $"{prefix}<none>{suffix}";
            }

            return string.Join(separator, scenes.Select(s => $"{prefix}'{(s is null ? "<none>" : (string)s)}'{suffix}"));
        }

        /// <summary>
        /// Pairs a scene with its AsyncOperation and re-raises the engine's completion as
        /// Completed, passing this wrapper so handlers can reach the scene.
        /// </summary>
        private class Operation
        {
            public Operation(SceneReference scene, AsyncOperation asyncOperation)
            {
                Scene = scene;
                AsyncOperation = asyncOperation;
                // Subscribed for the wrapper's lifetime; ActivateScenes_Coroutine hooks Completed,
                // not the engine event, directly.
                AsyncOperation.completed += AsyncOperation_Completed;
            }

            public SceneReference Scene { get; }

            public AsyncOperation AsyncOperation { get; }

            public event Action<Operation> Completed;

            private void AsyncOperation_Completed(AsyncOperation asyncOperation)
            {
                Completed?.Invoke(this);
            }

            public override string ToString()
            {
                if (AsyncOperation.isDone)
                {
                    return $"{Scene} (Done)";
                }

                if (AsyncOperation.progress < 1f)
                {
                    // Shows progress to two decimals, for example "(0.45)".
                    return $"{Scene} ({AsyncOperation.progress:F2})";
                }

                return Scene;
            }
        }

        /// <summary>
        /// Members follow the order the loader passes through for each task, returning to Waiting
        /// between tasks.
        /// </summary>
        private enum States
        {
            Waiting,
            UnloadReadyCheck,
            Unloading,
            Loading,
            Activating,
            ResumeReadyCheck,
            Loaded
        }

        /// <summary>
        /// A task relating to the scene manager loading a context.
        /// </summary>
        private class Task : CustomYieldInstruction
        {
            public bool IsCompleted { get; private set; }

            public SceneContext Context { get; }

            public SceneReference[] AdditionalScenes { get; }

            public Action OnComplete { get; }

            public bool RetainCommon { get; }

            public int LoadingScreenId { get; }

            public Task(SceneContext context, SceneReference[] additionalScenes, Action onComplete, bool retainCommon, int loadingScreenId)
            {
                Context = context;
                AdditionalScenes = additionalScenes;
                OnComplete = onComplete;
                RetainCommon = retainCommon;
                LoadingScreenId = loadingScreenId;
            }

            /// <summary>
            /// Empty when there is no context.
            /// </summary>
            public IEnumerable<SceneReference> GlobalScenes
            {
                get
                {
                    if (Context != null)
                    {
                        foreach (SceneReference scene in Context.GlobalScenes)
                        {
                            yield return scene;
                        }
                    }
                }
            }

            /// <summary>
            /// The context's non-global scenes come first, then the additional ones. Additional
            /// entries may be null, which the loader's null checks allow for.
            /// </summary>
            public IEnumerable<SceneReference> NonGlobalScenes
            {
                get
                {
                    if (Context != null)
                    {
                        foreach (SceneReference scene in Context.NonGlobalScenes)
                        {
                            yield return scene;
                        }
                    }

                    if (AdditionalScenes != null)
                    {
                        foreach (SceneReference scene in AdditionalScenes)
                        {
                            yield return scene;
                        }
                    }
                }
            }

            /// <summary>
            /// Unity checks this each frame, so a yielding caller resumes on the frame after
            /// SetCompleted.
            /// </summary>
            public override bool keepWaiting => !IsCompleted;

            public void SetCompleted()
            {
                // Validate
                if (IsCompleted)
                {
                    // Repeat calls are ignored, so onComplete runs at most once.
                    return;
                }

                // Mark complete
                IsCompleted = true;
                OnComplete?.Invoke();
            }
        }
    }
}
