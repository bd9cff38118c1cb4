/*
 * Shows and hides a widget by applying or removing a single animation state. It tracks whether the
 * widget is shown and whether its last transition has finished. Start and OnEnable can each play a
 * transition or jump to a state, and OnDisable can jump to hidden. Completion is recorded in the
 * callback passed to UIAnimations, which also runs the caller's onComplete.
 */
using System;
using UnityEngine;

namespace Scaffold.UI
{
    [RequireComponent(typeof(UIAnimations))]
    public class UIShowable : MonoBehaviour
    {
        private enum InitialStates
        {
            DoNothing,
            Show,
            Hide,
            Shown,
            Hidden,
        }
        
        private enum EndStates
        {
            DoNothing,
            Hidden,
        }

        [SerializeField]
        private InitialStates m_StartAction = InitialStates.DoNothing;
        
        [SerializeField]
        private InitialStates m_OnEnableAction = InitialStates.DoNothing;
        
        [SerializeField]
        private EndStates m_OnDisableAction = EndStates.DoNothing;
        
        [SerializeField]
        private string m_ShowAnimID = "Shown";


        private UIAnimations m_Animations;

        /// <summary>
        /// Null until the first Show or Hide; IsShown reads null as hidden.
        /// </summary>
        private bool? m_IsShown;
        
        /// <summary>
        /// Also false before any call, so a fresh component reads as transitioning and as neither
        /// fully shown nor fully hidden.
        /// </summary>
        private bool m_IsComplete;


        protected void Awake()
        {
            m_Animations = GetComponent<UIAnimations>();
        }

        protected void Start()
        {
            switch(m_StartAction)
            {
                // Show first jumps to hidden, so the show transition plays from the hidden state;
                // Hide mirrors this from shown.
                case InitialStates.Show: Hide(true); Show(); break;
                case InitialStates.Hide: Show(true); Hide(); break;
                case InitialStates.Shown: Show(true); break;
                case InitialStates.Hidden: Hide(true); break;
            }
        }
        
        protected void OnEnable()
        {
            switch(m_OnEnableAction)
            {
                case InitialStates.Show: Hide(true); Show(); break;
                case InitialStates.Hide: Show(true); Hide(); break;
                case InitialStates.Shown: Show(true); break;
                case InitialStates.Hidden: Hide(true); break;
            }
        }
        
        protected void OnDisable()
        {
            switch(m_OnDisableAction)
            {
                case EndStates.Hidden: Hide(true); break;
            }
        }
        
        public bool IsStatic => m_IsComplete;

        public bool IsTransitioning => !m_IsComplete;
        
        public bool IsShown
        {
            get => m_IsShown == true;
            set => SetShown(value);
        }
        
        public bool IsFullyShown => IsShown && IsStatic;

        public bool IsFullyHidden => !IsShown && IsStatic;
        
        public float ShowDuration => m_Animations.Ref()?.GetApplyDuration(m_ShowAnimID) ?? 0;
        
        public float HideDuration => m_Animations.Ref()?.GetRemoveDuration(m_ShowAnimID) ?? 0;

        /// <summary>
        /// A non-immediate request for the current state only runs onComplete, while an immediate
        /// one always reapplies. While m_IsShown is null, any request goes through, since null
        /// equals neither true nor false.
        /// </summary>
        public void SetShown(bool isShown, bool immediate = false, Action onComplete = null)
        {
            if (!immediate && m_IsShown == isShown)
                onComplete?.Invoke();
            else if (isShown)
                Show(immediate, onComplete);
            else
                Hide(immediate, onComplete);
        }
        
        public void Show(bool immediate = false, Action onComplete = null)
        {
            m_IsShown = true;
            // An immediate call counts as complete at once. Otherwise IsTransitioning stays true
            // until the animation callback runs.
            m_IsComplete = immediate;
            
            m_Animations.Ref()?.Apply(m_ShowAnimID, immediate, () =>
            {
                m_IsComplete = true;
                onComplete?.Invoke();
            });
        }
        
        public void Hide(bool immediate = false, Action onComplete = null)
        {
            m_IsShown = false;
            m_IsComplete = immediate;
            
            m_Animations.Ref()?.Remove(m_ShowAnimID, immediate, () =>
            {
                m_IsComplete = true;
                onComplete?.Invoke();
            });
        }
    }
}
