/*
 * Tracks whether the pointer is over or pressing a widget, mirrors each state into an animation
 * state, and raises a UnityEvent when either value changes. Outside the Touch scheme, enter and
 * down are ignored while the cursor is hidden or locked. Enter and down set their state only when
 * the object is interactable, while exit and up always clear it. Entering or pressing can also
 * select the widget through SelectionHelper. Enabling snaps both animations to the stored state,
 * and disabling clears both.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

using Scaffold.Input;

namespace Scaffold.UI
{
    public class UIPointable : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        public bool IsHovered => m_IsHovered;
        public bool IsPressed => m_IsPressed;
        
        public IsHoveredChangedEvent IsHoveredChanged => m_IsHoveredChanged;
        public IsPressedChangedEvent IsPressedChanged => m_IsPressedChanged;

        [System.Serializable]
        public class IsHoveredChangedEvent : UnityEvent<UIPointable, bool> {}
        
        [System.Serializable]
        public class IsPressedChangedEvent : UnityEvent<UIPointable, bool> {}

        [SerializeField]
        private bool m_SelectOnEnter = true;
        
        [SerializeField]
        private bool m_SelectOnPressed = false;
        
        [SerializeField]
        private string m_HoveredAnimID = "Hovered";

        [SerializeField]
        private string m_PressedAnimID = "Pressed";
        
        [SerializeField]
        private IsHoveredChangedEvent m_IsHoveredChanged = new IsHoveredChangedEvent();
        
        [SerializeField]
        private IsPressedChangedEvent m_IsPressedChanged = new IsPressedChangedEvent();

        private ServiceRef<IInputManager> m_InputManager;
        
        private UIAnimations m_Animations;

        private bool m_IsHovered;
        
        private bool m_IsPressed;


        protected void Awake()
        {
            m_Animations = GetComponent<UIAnimations>();
        }

        protected void OnEnable()
        {
            SyncHoveredAnim(true);
            SyncPressedAnim(true);
        }

        protected void OnDisable()
        {
            // Both states are cleared when disabled, so a widget turned off mid-hover or mid-press
            // does not come back stuck, and listeners hear of each change.
            var wasHovered = m_IsHovered;
            var wasPressed = m_IsPressed;
            m_IsHovered = m_IsPressed = false;
            SyncHoveredAnim(true);
            SyncPressedAnim(true);
            if (wasHovered)
                IsHoveredChanged.Invoke(this, false);
            if (wasPressed)
                IsPressedChanged.Invoke(this, false);
        }

        /// <summary>
        /// Hover counts only when the object is interactable, so entering a disabled widget leaves
        /// m_IsHovered false, or sets it false. Selecting on enter requires the pointer to be on
        /// this very object rather than a child, the widget not already selected, and hover to have
        /// taken. It passes PointerEnter as the selection type.
        /// </summary>
        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            if (m_InputManager.Ref.Scheme != Schemes.Touch)
            {
                if (!Cursor.visible || Cursor.lockState == CursorLockMode.Locked)
                    return;
            }
            
            bool isSelected = SelectionHelper.GetSelected() == gameObject;
            bool isHovered = InteractableHelper.IsInteractable(gameObject);

            var wasHovered = m_IsHovered;
            m_IsHovered = isHovered;
            
            SyncHoveredAnim();
            
            if (m_SelectOnEnter && eventData.pointerEnter == gameObject && !isSelected && isHovered)
                SelectionHelper.SetSelected(
                    gameObject,
                    UISelectable.SelectionTypes.PointerEnter);
            
            if (wasHovered != m_IsHovered)
                IsHoveredChanged.Invoke(this, m_IsHovered);
        }

        /// <summary>
        /// Leaving always clears hover, with no scheme or cursor check.
        /// </summary>
        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            var wasHovered = m_IsHovered;
            m_IsHovered = false;
            
            SyncHoveredAnim();
            
            if (wasHovered != m_IsHovered)
                IsHoveredChanged.Invoke(this, m_IsHovered);
        }
        
        /// <summary>
        /// Pressing passes the same gates as entering. Selection here depends on m_SelectOnPressed,
        /// does not check which object the pointer hit, and passes no selection type.
        /// </summary>
        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            if (m_InputManager.Ref.Scheme != Schemes.Touch)
            {
                if (!Cursor.visible || Cursor.lockState == CursorLockMode.Locked)
                    return;
            }
            
            bool isSelected = SelectionHelper.GetSelected() == gameObject;
            bool isPressed = InteractableHelper.IsInteractable(gameObject);
            
            var wasPressed = m_IsPressed;
            m_IsPressed = isPressed;
            
            SyncPressedAnim();
            
            if (m_SelectOnPressed && !isSelected && isPressed)
                SelectionHelper.SetSelected(gameObject);

            if (wasPressed != m_IsPressed)
                IsPressedChanged.Invoke(this, m_IsPressed);
        }
        
        /// <summary>
        /// Release clears the pressed state whatever the scheme or cursor, so a press is not left
        /// on after the cursor is hidden.
        /// </summary>
        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            var wasPressed = m_IsPressed;
            m_IsPressed = false;
            
            SyncPressedAnim();
            
            if (wasPressed != m_IsPressed)
                IsPressedChanged.Invoke(this, m_IsPressed);
        }

        /// <summary>
        /// OnEnable and OnDisable pass immediate, so the state jumps without a transition; the
        /// pointer handlers let it animate.
        /// </summary>
        private void SyncHoveredAnim(bool immediate = false) => m_Animations.Ref()?.SetState(m_HoveredAnimID, m_IsHovered, immediate);
        private void SyncPressedAnim(bool immediate = false) => m_Animations.Ref()?.SetState(m_PressedAnimID, m_IsPressed, immediate);
    }
}
