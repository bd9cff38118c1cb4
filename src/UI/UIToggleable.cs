/*
 * Turns a widget into an on/off toggle driven by click and submit events. The state is shown
 * through an animation state and reported through a UnityEvent. Each click first checks that the
 * object is interactable, then either turns the toggle on or flips it, depending on the configured
 * action. The toggle can belong to a UIToggleGroup: it joins the group on Start, leaves on
 * destroy, and moves between groups through the Group setter.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Scaffold.UI
{
    public class UIToggleable : LifecycleBehaviour, IPointerClickHandler, ISubmitHandler
    {
        [System.Serializable]
        public class IsToggledChangedUnityEvent : UnityEvent<UIToggleable, bool> {}
        
        private enum ClickActions
        {
            None,
            SetOnClick,
            ToggleOnClick,
        }
        
        [SerializeField]
        private bool m_IsToggled = false;

        [SerializeField]
        private ClickActions m_ClickAction = ClickActions.ToggleOnClick;
        
        [SerializeField]
        private string m_ToggledAnimID = "Toggled";

        [SerializeField]
        private UIToggleGroup m_Group;

        [SerializeField]
        private IsToggledChangedUnityEvent m_IsToggledChanged = new();

        private UIAnimations m_Animations;

        private bool m_LastToggled;


        protected override void OnAwake()
        {
            base.OnAwake();
            m_Animations = GetComponent<UIAnimations>();
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (m_Group != null)
                m_Group.RegisterToggle(this);
        }
        
        protected override void OnActivated()
        {
            base.OnActivated();
            SyncToggledAnim(true);
            
            m_LastToggled = m_IsToggled;
        }

        protected override void OnDestroyed()
        {
            base.OnDestroyed();
            if (m_Group != null)
                m_Group.UnregisterToggle(this);
        }
        
        /// <summary>
        /// Both click and submit mark the event used, even when PerformClick returns without
        /// changing anything.
        /// </summary>
        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            PerformClick();
            eventData.Use();
        }

        void ISubmitHandler.OnSubmit(BaseEventData eventData)
        {
            PerformClick();
            eventData.Use();
        }
        
        public bool IsToggled
        {
            get => m_IsToggled;
            set => SetIsToggled(value);
        }

        public UIToggleGroup Group
        {
            get => m_Group;
            set
            {
                if (m_Group != value)
                {
                    if (m_Group != null)
                        m_Group.UnregisterToggle(this);
                    
                    m_Group = value;

                    if (m_Group != null)
                        m_Group.RegisterToggle(this);
                }
            }
        }
        
        /// <summary>
        /// Does nothing when the value is unchanged, unless force is set; then the animation and
        /// event run again. While the object is inactive in the hierarchy the animation jumps
        /// instead of transitioning. The event fires only in play mode and only when raiseEvent is
        /// true.
        /// </summary>
        public void SetIsToggled(bool value, bool raiseEvent = true, bool force = false)
        {
            if (force || m_IsToggled != value)
            {
                m_IsToggled = value;
                m_LastToggled = value;
                
                var immediate = !gameObject.activeInHierarchy;
                SyncToggledAnim(immediate);
             
                if (raiseEvent && Application.isPlaying)
                {
                    IsToggledChanged.Invoke(this, value);
                }
            }
        }

        public IsToggledChangedUnityEvent IsToggledChanged => m_IsToggledChanged;

        private void SyncToggledAnim(bool immediate) => m_Animations.Ref()?.SetState(m_ToggledAnimID, m_IsToggled, immediate);

        /// <summary>
        /// Both actions go through IsToggled, so a change raises the event. SetOnClick on a toggle
        /// that is already on changes nothing and raises no event, and None makes clicks do
        /// nothing.
        /// </summary>
        private void PerformClick()
        {
            if (!InteractableHelper.IsInteractable(gameObject))
                return;
            
            switch (m_ClickAction)
            {
                case ClickActions.SetOnClick:
                    IsToggled = true;
                    break;
                
                case ClickActions.ToggleOnClick:
                    IsToggled = !IsToggled;
                    break;
            }
        }
    }
}
