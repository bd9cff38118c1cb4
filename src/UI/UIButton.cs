/*
 * Keeps a button's label, icon and input action as serialized data and pushes them onto the text,
 * icon and input-action views that the sibling UIComponent finds. Sync runs on enable and whenever
 * a property setter receives a different value, and each run redraws all three. The interaction
 * members only forward to the UIComponent, giving callers one place to reach click, hover, press,
 * toggle and interactable state.
 */
using Scaffold.Bindings;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Scaffold.UI
{
    [RequireComponent(typeof(UIComponent))]
    public class UIButton : MonoBehaviour
    {
        [SerializeField]
        private string m_Label;

        [SerializeField]
        private Sprite m_Icon;

        [SerializeField]
        private Input.InputActionRef m_InputAction;

        UIComponent m_UIComponent;

        /// <summary>
        /// RequireComponent ensures a UIComponent is on the object, so this lookup normally
        /// succeeds.
        /// </summary>
        protected void Awake() => m_UIComponent = GetComponent<UIComponent>();
        protected void OnEnable() => Sync();

        public UIComponent UIComponent => m_UIComponent;

        public string Label
        {
            get => m_Label;
            set
            {
                if (m_Label != value)
                {
                    m_Label = value;
                    Sync();
                }
            }
        }

        public Sprite Icon
        {
            get => m_Icon;
            set
            {
                if (m_Icon != value)
                {
                    m_Icon = value;
                    Sync();
                }
            }
        }

        public InputAction InputAction
        {
            get => m_InputAction.Action;
            set
            {
                if (m_InputAction.Action != value)
                {
                    // The action is stored wrapped in a new InputActionRef; the comparison above
                    // checks the wrapped Action.
                    m_InputAction = new Input.InputActionRef(value);
                    Sync();
                }
            }
        }

        // Interactable
        public bool IsInteractable => Extensions.Ref(m_UIComponent)?.IsInteractable ?? false;
        public bool IsInteractableInHierarchy => Extensions.Ref(m_UIComponent)?.IsInteractableInHierarchy ?? false;
        /// <summary>
        /// Does nothing when the UIComponent reference is missing.
        /// </summary>
        public void SetInteractable(bool isInteractable) => Extensions.Ref(m_UIComponent)?.SetInteractable(isInteractable);
        /// <summary>
        /// The event accessors here yield null when the UIComponent or the matching behaviour is
        /// absent, so listeners must be added behind a null check.
        /// </summary>
        public UIDisableable.IsInteractableChangedEvent IsInteractableChanged => Extensions.Ref(m_UIComponent)?.IsInteractableChanged;

        // Pointable
        public UIPointable.IsHoveredChangedEvent IsHoveredChanged => Extensions.Ref(m_UIComponent)?.IsHoveredChanged;
        public UIPointable.IsPressedChangedEvent IsPressedChanged => Extensions.Ref(m_UIComponent)?.IsPressedChanged;

        // Clickable
        public void Click(bool isPointer = false, bool isSubmit = false) => Extensions.Ref(m_UIComponent)?.Click(isPointer, isSubmit);
        public UIClickable.ClickedEvent PointerClicked => Extensions.Ref(m_UIComponent)?.PointerClicked;
        public UIClickable.ClickedEvent Submitted => Extensions.Ref(m_UIComponent)?.Submitted;
        public UIClickable.ClickedEvent Clicked => Extensions.Ref(m_UIComponent)?.Clicked;

        // Toggleable
        public UIToggleable.IsToggledChangedUnityEvent IsToggledChanged => Extensions.Ref(m_UIComponent)?.IsToggledChanged;

        private void Sync()
        {
            // Each view is optional; a missing UIComponent or view skips that part of the update.
            Extensions.Ref(Extensions.Ref(m_UIComponent)?.Text)?.SetText(m_Label);
            Extensions.Ref(Extensions.Ref(m_UIComponent)?.Icon)?.SetSprite(m_Icon);
            Extensions.Ref(Extensions.Ref(m_UIComponent)?.InputAction)?.SetInputAction(m_InputAction);
        }
    }
}
