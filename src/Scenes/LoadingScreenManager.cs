/*
 * Drives a loading-screen fade in step with scene transitions, and holds those transitions back
 * until the screen is ready. The scene manager's events move the state from Showing to Hiding and
 * record progress and status text. Update then fades the alpha each frame, moving the state on to
 * Shown or Hidden when the fade ends. The CanUnload and CanResume handlers cancel the ready checks
 * until the fade-in is finished and the minimum display time has passed.
 */
using System;
using UnityEngine;

namespace Scaffold.Scenes
{
    sealed class LoadingScreenManager : MonoBehaviour, ILoadingScreenManager
    {
        /// <summary>
        /// Show and hide durations are the seconds for a full fade between alpha 0 and 1. The
        /// minimum duration is how many seconds the screen stays fully shown before resuming is
        /// allowed.
        /// </summary>
        [SerializeField, Min(0)]
        float m_ShowDuration = 1f;
        [SerializeField, Min(0)]
        float m_MinimumDuration = 2f;
        [SerializeField, Min(0)]
        float m_HideDuration = 1f;

        ServiceRef<ISceneManager>
            m_SceneManager;

        ILoadingScreenManager.States
            m_State;
        float
            m_Alpha;
        float
            m_Progress;
        string
            m_StatusLabel;
        /// <summary>
        /// Unscaled time when Shown was reached, plus m_MinimumDuration; only read while the state
        /// is Shown.
        /// </summary>
        float
            m_CanResumeAt;


        void Awake()
        {
            Services.Register<ILoadingScreenManager>(this);
        }

        void Start()
        {
            // Handlers are attached only if the scene manager can be resolved by Start.
            if (m_SceneManager.Ref != null)
            {
                m_SceneManager.Ref.ContextChanging += SceneManager_ContextChanging;
                m_SceneManager.Ref.CanUnload += SceneManager_CanUnload;
                m_SceneManager.Ref.CanResume += SceneManager_CanResume;
                m_SceneManager.Ref.Progress += SceneManager_Progress;
                m_SceneManager.Ref.ContextChanged += SceneManager_ContextChanged;
            }
        }

        void OnDestroy()
        {
            Services.Unregister<ILoadingScreenManager>(this);

            if (m_SceneManager.HasRef)
            {
                m_SceneManager.Ref.ContextChanging -= SceneManager_ContextChanging;
                m_SceneManager.Ref.CanUnload -= SceneManager_CanUnload;
                m_SceneManager.Ref.CanResume -= SceneManager_CanResume;
                m_SceneManager.Ref.Progress -= SceneManager_Progress;
                m_SceneManager.Ref.ContextChanged -= SceneManager_ContextChanged;
            }
        }

        void Update()
        {
            // While Hidden, nothing is faded or announced. Otherwise Changed fires every frame,
            // including the frame in which Sync reaches Hidden.
            if (m_State != ILoadingScreenManager.States.Hidden)
            {
                Sync();

                Changed?.Invoke();
            }
        }


        public bool            IsVisible => m_State != ILoadingScreenManager.States.Hidden;
        public ILoadingScreenManager.States State => m_State;
        public float           Alpha => m_Alpha;
        public float           Progress => m_Progress;
        public string          StatusLabel => m_StatusLabel;

        public event Action
            Showing,
            Shown,
            Hiding,
            Hidden,
            Changed;


        void SceneManager_ContextChanging()
        {
            // Transitions with a negative LoadingScreenId are ignored. A null Ref makes the lifted
            // comparison false, so the handler goes on.
            if (m_SceneManager.Ref?.LoadingScreenId < 0)
                return;

            m_State = ILoadingScreenManager.States.Showing;
            m_Progress = 0f;
            m_StatusLabel = null;

            Showing?.Invoke();
        }

        void SceneManager_CanUnload(ReadyCheck readyCheck)
        {
            if (m_SceneManager.Ref?.LoadingScreenId < 0)
                return;

            // Unloading is held back until the fade-in has fully finished.
            if (m_State != ILoadingScreenManager.States.Shown)
                readyCheck.Cancel();
        }

        void SceneManager_CanResume(ReadyCheck readyCheck)
        {
            if (m_SceneManager.Ref?.LoadingScreenId < 0)
                return;

            // Resuming waits through Showing and through at least m_MinimumDuration of Shown.
            // Hiding and Hidden never cancel.
            switch (m_State)
            {
                case ILoadingScreenManager.States.Showing:
                    readyCheck.Cancel();
                    return;
                case ILoadingScreenManager.States.Shown:
                    if (Time.unscaledTime < m_CanResumeAt)
                        readyCheck.Cancel();
                    return;
            }
        }

        void SceneManager_Progress(SceneTransitionProgress progress)
        {
            if (m_SceneManager.Ref?.LoadingScreenId < 0)
                return;

            m_Progress = progress.TotalProgress;
            m_StatusLabel = progress.StatusInfo;
        }

        void SceneManager_ContextChanged()
        {
            if (m_SceneManager.Ref?.LoadingScreenId < 0)
                return;

            m_State = ILoadingScreenManager.States.Hiding;
            // Progress reads as complete during the fade-out, whatever value was last reported.
            m_Progress = 1f;
            m_StatusLabel = null;

            Hiding?.Invoke();
        }

        void Sync()
        {
            float target;
            float duration;
            float delta;

            // Showing and Shown fade toward 1. Hiding and Hidden fade toward 0, using a negative
            // duration so the alpha falls.
            switch (m_State)
            {
                case ILoadingScreenManager.States.Showing:
                case ILoadingScreenManager.States.Shown:
                    target = 1f;
                    duration = m_ShowDuration;
                    break;
                default:
                    target = 0f;
                    duration = -m_HideDuration;
                    break;
            }

            // == unscaledDeltaTime with clamped maximumDeltaTime
            delta = Mathf.Min(Time.unscaledDeltaTime, 0.02f);
            // A zero duration snaps straight to the target. Because delta is capped at 0.02, a
            // 1-second fade needs at least 50 frames, so a long frame cannot skip most of it.
            m_Alpha = Mathf.Approximately(duration, 0f) ? target : Mathf.Clamp01(m_Alpha + delta / duration);

            // Reaching the target only moves Showing or Hiding on; Shown and Hidden stay as they
            // are.
            if (Mathf.Approximately(m_Alpha, target))
                switch (m_State)
                {
                    case ILoadingScreenManager.States.Showing:
                        m_State = ILoadingScreenManager.States.Shown;
                        // The minimum display time counts from the end of the fade-in, not from
                        // the start of Showing.
                        m_CanResumeAt = Time.unscaledTime + m_MinimumDuration;

                        Shown?.Invoke();
                        break;
                    case ILoadingScreenManager.States.Hiding:
                        m_State = ILoadingScreenManager.States.Hidden;

                        Hidden?.Invoke();
                        break;
                }
        }
    }
}
