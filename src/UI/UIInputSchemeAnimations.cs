/*
 * Keeps a widget's animation states in step with the active input scheme from the input manager.
 * It subscribes to scheme changes once started and unsubscribes on destroy. On activation it snaps
 * the states into place, and on each later change it animates them, but only while the behaviour
 * is active and enabled. Each pass sets the Gamepad, Mouse or Touch state for the current scheme,
 * plus a shared Pointer state for Mouse or Touch, and clears the rest.
 */
using UnityEngine;

using Scaffold.Input;

namespace Scaffold.UI
{
    public class UIInputSchemeAnimations : LifecycleBehaviour
    {
        [Tooltip("Animation state to apply when using a gamepad.")]
        [SerializeField]
        private string m_GamepadAnimID = "Input.Gamepad";

        [Tooltip("Animation state to apply when using a mouse.")]
        [SerializeField]
        private string m_MouseAnimID = "Input.Mouse";
        
        [Tooltip("Animation state to apply when using a touchscreen.")]
        [SerializeField]
        private string m_TouchAnimID = "Input.Touch";
        
        [Tooltip("Animation state to apply when using an input scheme that uses a pointer (eg mouse or touch).")]
        [SerializeField]
        private string m_PointerAnimID = "Input.Pointer";

        private ServiceRef<IInputManager> m_InputManager;
        private UIAnimations m_Animations;


        protected override void OnStart()
        {
            base.OnStart();
            
            if (m_InputManager.Ref != null)
                m_InputManager.Ref.SchemeChanged += InputManager_SchemeChanged;
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            PlayAnimations(true);
        }

        protected override void OnDestroyed()
        {
            base.OnDestroyed();
            
            if (m_InputManager.HasRef)
                m_InputManager.Ref.SchemeChanged -= InputManager_SchemeChanged;
        }

        /// <summary>
        /// Looks up UIAnimations lazily and retries on every access while none is found, so a
        /// missing component makes PlayAnimations do nothing.
        /// </summary>
        private UIAnimations Animations
        {
            get
            {
                if (m_Animations == null)
                    TryGetComponent(out m_Animations);
                return m_Animations;
            }
        }

        /// <summary>
        /// With no input manager every flag is false, since a null scheme equals none of the
        /// values, so all four states are cleared. With Touch, for example, Touch and Pointer are
        /// set and Gamepad and Mouse are cleared.
        /// </summary>
        private void PlayAnimations(bool immediate = false)
        {
            var input = m_InputManager.Ref;
            bool isGamepad = input?.Scheme == Schemes.Gamepad;
            bool isMouse = input?.Scheme == Schemes.Mouse;
            bool isTouch = input?.Scheme == Schemes.Touch;
            bool isPointer = isMouse || isTouch;

            var animations = Animations;
            
            void RemoveStateIfFalse(string animID, bool isApplied)
            {
                if (!isApplied) animations.SetState(animID, false, immediate);
            }
            
            void ApplyStateIfTrue(string animID, bool isApplied)
            {
                if (isApplied) animations.SetState(animID, true, immediate);
            }
            
            if (animations == null)
                return;

            // All clears run before any apply, so on a switch from Gamepad to Mouse the Gamepad
            // state goes off before Mouse and Pointer go on. Each ID gets exactly one SetState
            // call per pass.
            RemoveStateIfFalse(m_GamepadAnimID, isGamepad);
            RemoveStateIfFalse(m_MouseAnimID, isMouse);
            RemoveStateIfFalse(m_TouchAnimID, isTouch);
            RemoveStateIfFalse(m_PointerAnimID, isPointer);
            
            ApplyStateIfTrue(m_GamepadAnimID, isGamepad);
            ApplyStateIfTrue(m_MouseAnimID, isMouse);
            ApplyStateIfTrue(m_TouchAnimID, isTouch);
            ApplyStateIfTrue(m_PointerAnimID, isPointer);
        }
        
        private void InputManager_SchemeChanged(Schemes scheme)
        {
            if (isActiveAndEnabled) PlayAnimations();
        }
    }
}
