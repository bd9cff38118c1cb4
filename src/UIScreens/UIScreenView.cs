/*
 * Controls one screen's visibility and focus on behalf of a screen manager reached through
 * ServiceRef. Visibility moves through Hidden, Showing, Shown and Hiding. Show and Hide switch the
 * state, raise the start event, play the Shown animation state forward or back, and raise the end
 * event from its completion. Focus and Unfocus separately toggle the CanvasGroup's interactivity
 * and the Focused animation, and only an unfocus can deactivate the root. While focused, Update
 * records the last selected control under the focus root and picks a fallback whenever nothing is
 * selected.
 */
using System;
using System.Collections;
using Scaffold.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace Scaffold.UIScreens
{
    public class UIScreenView : LifecycleBehaviour, IUIScreenView
    {
        /// <summary>
        /// Hidden and Shown are at rest; Showing and Hiding last until the animation's completion
        /// runs.
        /// </summary>
        enum States
        {
            Hidden, Showing, Shown, Hiding
        }

        [SerializeField] private string m_Id;
        [SerializeField, Min(0)] private int m_LayerId;
        [SerializeField] private bool m_OpenOnStart;
        [SerializeField] private GameObject m_Root;
        [SerializeField] private CanvasGroup m_CanvasGroup;
        [SerializeField] private UIAnimations m_Animations;
        [SerializeField] private bool m_DisableWhenUnfocused = true;
        [SerializeField] private string m_ShownAnimId = "Shown";
        [SerializeField] private string m_FocusedAnimId = "Focused";
        [FormerlySerializedAs("m_FirstSelected")]
        [Tooltip("A prioritised list of controls to try focusing when the screen is activated.")]
        [SerializeField] private UISelectable[] m_FocusPriority;
        [Tooltip("When focusing the screen, attempt to re-focus the control that had focus the last time the screen was active.")]
        [SerializeField] private bool m_RestoreFocus = true;

        private ServiceRef<IScreenManager> m_ScreenManager;
        private States m_State;
        private bool m_IsFocused;
        /// <summary>
        /// Updated only from selections under FocusRoot, and used by EnsureItemFocused when
        /// m_RestoreFocus is set.
        /// </summary>
        private GameObject m_LastSelected;

        protected override void OnAwake()
        {
            base.OnAwake();

            
            if (m_Root == null)
            {
                // Falls back to this object so that Show, Focus and Unfocus have a root to
                // activate.
                m_Root = gameObject;
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Initially be detached from screen management
            ((IUIScreenView)this).Unfocus(true, true);
            ((IUIScreenView)this).Hide(true, true);

            // Register the screen once it's loaded so that it can be activated by name
            m_ScreenManager.Ref?.RegisterScreen(this);

            // Show the screen's starting contents.
            if (m_OpenOnStart)
            {
                // The view is already hidden by the forced calls above, so opening starts from
                // Hidden.
                m_ScreenManager.Ref?.OpenScreen(this);
            }
        }

        protected override void OnDestroyed()
        {
            base.OnDestroyed();

            m_ScreenManager.Ref?.UnregisterScreen(this);
        }

        protected virtual void Update()
        {
            UpdateSelected();
        }

        public string Id => m_Id;

        public int LayerId => m_LayerId;

        public bool CanOpen => true;

        /// <summary>
        /// Counts a screen still animating in as shown, but not one animating out.
        /// </summary>
        public bool IsShown => m_State is States.Showing or States.Shown;

        public bool IsFocused => m_IsFocused;

        public bool IsTransitioning => IsTransitioningIn || IsTransitioningOut;

        public bool IsTransitioningIn => m_State == States.Showing;

        public bool IsTransitioningOut => m_State == States.Hiding;

        public event Action<IUIScreenView> Showing;

        public event Action<IUIScreenView> Shown;

        public event Action<IUIScreenView> Hiding;

        public event Action<IUIScreenView> Hidden;

        public event Action<IUIScreenView> Focused;

        public event Action<IUIScreenView> Unfocused;

        /// <summary>
        /// Returns false when no screen manager is available.
        /// </summary>
        public bool Open(bool canPop = true)
        {
            return m_ScreenManager.Ref?.OpenScreen(this, canPop) ?? false;
        }

        public virtual bool Close()
        {
            return m_ScreenManager.Ref?.Close(this) ?? false;
        }

        public bool EnsureItemFocused()
        {
            // If there's no event system, nothing can be focused.
            if (EventSystem.current == null) return false;
            
            // Defer to the derived class for custom behaviour
            if (OnEnsureItemFocused()) return true;
            
            // Attempt to restore previous focus
            if (m_RestoreFocus && m_LastSelected != null && SelectionHelper.SetSelected(m_LastSelected)) return true;

            // Priority selection
            if (m_FocusPriority != null)
            {
                foreach (var selectable in m_FocusPriority)
                {
                    if (selectable == null) continue;
                    if (SelectionHelper.SetSelected(selectable, UISelectable.SelectionTypes.Initial)) return true;
                }
            }

            // General fallback search
            // Includes inactive children is false here, so only active selectables are candidates;
            // the first one that accepts selection wins, in hierarchy order.
            var selectables = FocusRoot.GetComponentsInChildren<UISelectable>();
            foreach (var selectable in selectables)
            {
                if (SelectionHelper.SetSelected(selectable, UISelectable.SelectionTypes.Initial)) return true;
            }

            return false;
        }

        bool IUIScreenView.Show(bool immediate, bool force)
        {
            // A screen that is already Showing or Shown returns false unless forced; a screen that
            // is Hiding can be reversed.
            if (force || m_State == States.Hiding || m_State == States.Hidden)
            {
                m_State = States.Showing;
                Showing?.Invoke(this);

                m_Root.Ref()?.SetActive(true);
                // With no UIAnimations, with immediate set, or with no apply effects for the ID,
                // the completion runs inside this call, so Showing and Shown are raised back to
                // back. Show and Hide use the same state ID, so a Show during Hiding kills the
                // hide sequence: its completion never runs, Hidden is not raised, and the state
                // goes on to Shown.
                SetAnimationState(m_ShownAnimId, true, immediate, () =>
                {
                    m_State = States.Shown;
                    Shown?.Invoke(this);
                });

                return true;
            }

            return false;
        }

        bool IUIScreenView.Hide(bool immediate, bool force)
        {
            if (force || m_State == States.Showing || m_State == States.Shown)
            {
                m_State = States.Hiding;
                Hiding?.Invoke(this);

                // Hide does not deactivate the root; only Unfocus's completion does, when
                // m_DisableWhenUnfocused is set.
                SetAnimationState(m_ShownAnimId, false, immediate, () =>
                {
                    m_State = States.Hidden;
                    Hidden?.Invoke(this);
                });

                return true;
            }

            return false;
        }

        void IUIScreenView.Focus(bool immediate, bool force)
        {
            // The end-of-frame focus attempt below runs even when the screen is already focused
            // and the call is not forced.
            if (force || !m_IsFocused)
            {
                if (m_CanvasGroup != null)
                {
                    m_CanvasGroup.blocksRaycasts = true;
                    m_CanvasGroup.interactable = true;
                }

                m_Root.Ref()?.SetActive(true);
                m_IsFocused = true;
                Focused?.Invoke(this);

                // Calls SetState directly with no completion, so nothing waits on the focus
                // animation.
                m_Animations.Ref()?.SetState(m_FocusedAnimId, true, immediate);
            }

            // Deferred to the end of the frame so the selection is made after the rest of this
            // frame's updates; the coroutine runs on this object, not on the root.
            StartCoroutine(FocusAtEndOfFrame());
        }

        void IUIScreenView.Unfocus(bool immediate, bool force)
        {
            if (force || m_IsFocused)
            {
                if (m_CanvasGroup != null)
                {
                    m_CanvasGroup.blocksRaycasts = false;
                    m_CanvasGroup.interactable = false;
                }

                m_IsFocused = false;
                Unfocused?.Invoke(this);

                // The root is deactivated only after the unfocus animation finishes. If a Focus
                // starts the same state's apply effects before then, it kills this sequence and
                // the deactivation does not run.
                SetAnimationState(m_FocusedAnimId, false, immediate, () =>
                {
                    if (m_DisableWhenUnfocused)
                    {
                        m_Root.Ref()?.SetActive(false);
                    }
                });
            }
        }

        /// <summary>
        /// Plays the state on the animations component; without one, the completion runs at once,
        /// so Shown, Hidden and the unfocused root are still reached.
        /// </summary>
        private void SetAnimationState(string animId, bool isApply, bool immediate, Action onComplete)
        {
            if (m_Animations != null) m_Animations.SetState(animId, isApply, immediate, onComplete);
            else onComplete();
        }

        /// <summary>
        /// Override to choose a control first; returning true ends EnsureItemFocused before its own
        /// steps.
        /// </summary>
        protected virtual bool OnEnsureItemFocused()
        {
            return false;
        }

        private void UpdateSelected()
        {
            // An unfocused screen neither picks a fallback nor updates its remembered selection.
            if (!IsFocused) return;

            var selected = SelectionHelper.GetSelected();

            // Try to focus a sane default, if nothing is selected (if we're the current screen)
            if (selected == null)
            {
                // Runs every frame while nothing is selected, so a screen with no selectable
                // control keeps retrying.
                EnsureItemFocused();
                selected = SelectionHelper.GetSelected();
            }

            // Capture last selected within our canvas group, or our root without one
            if (selected != null && selected != m_LastSelected &&
                selected.transform.IsChildOf(FocusRoot.transform))
            {
                m_LastSelected = selected;
            }
        }

        /// <summary>
        /// Focus stays within the canvas group, or the screen's root without one.
        /// </summary>
        private GameObject FocusRoot => (m_CanvasGroup != null ? m_CanvasGroup.gameObject : m_Root.Ref()?.gameObject).Ref();

        private IEnumerator FocusAtEndOfFrame()
        {
            yield return new WaitForEndOfFrame();

            EnsureItemFocused();
        }
    }
}
