/*
 * Acts as a hub for the optional UI behaviours on one GameObject, caching each with GetComponent
 * and exposing them along with shortcuts for clicking, interactability and their events.
 * Initialise fills the cache once, from Awake or from whichever property is read first, so the
 * properties work even before Awake. Every accessor goes through Get, which repeats the lookup
 * whenever a cached reference is null, so behaviours added later are still found.
 */
using Scaffold.Bindings;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Scaffold.UI
{
    public class UIComponent : MonoBehaviour
    {
        /// <summary>
        /// Guard that makes Initialise run its lookups only once.
        /// </summary>
        bool m_IsInitialised;
        UIAnimations m_Animations;
        UIClickable m_Clickable;
        UISelectable m_Selectable;
        UIPointable m_Pointable;
        UIDisableable m_Disableable;
        UIToggleable m_Toggleable;
        UINavigable m_Navigable;
        UIDraggable m_Draggable;
        TextView m_Text;
        ImageView m_Icon;
        UIInputAction m_InputAction;

        /// <summary>
        /// Overrides that skip the base call leave the cache empty, so each behaviour is found only
        /// later by Get.
        /// </summary>
        protected virtual void Awake() => Initialise();

        // Components
        public UIAnimations Animations => Get(ref m_Animations);
        public UIClickable Clickable => Get(ref m_Clickable);
        public UISelectable Selectable => Get(ref m_Selectable);
        public UIPointable Pointable => Get(ref m_Pointable);
        public UIDisableable Disableable => Get(ref m_Disableable);
        public UIToggleable Toggleable => Get(ref m_Toggleable);
        public UINavigable Navigable => Get(ref m_Navigable);
        public UIDraggable Draggable => Get(ref m_Draggable);
        public TextView Text => Get(ref m_Text);
        /// <summary>
        /// Initialise does not fill m_Icon, so its first lookup happens here.
        /// </summary>
        public ImageView Icon => Get(ref m_Icon);
        public UIInputAction InputAction => Get(ref m_InputAction);

        // Interactable
        public bool IsInteractable => Extensions.Ref(Disableable)?.IsInteractable ?? false;
        /// <summary>
        /// Both read false when no UIDisableable is present.
        /// </summary>
        public bool IsInteractableInHierarchy => Extensions.Ref(Disableable)?.IsInteractableInHierarchy ?? false;
        /// <summary>
        /// Does nothing without a UIClickable.
        /// </summary>
        public void Click(bool isPointer = false, bool isSubmit = false) => Extensions.Ref(Clickable)?.Click(isPointer, isSubmit);
        public void SetInteractable(bool isInteractable) => Extensions.Ref(Disableable)?.SetInteractable(isInteractable);

        // Pointable
        public UIPointable.IsHoveredChangedEvent IsHoveredChanged => Extensions.Ref(Pointable)?.IsHoveredChanged;
        /// <summary>
        /// Event accessors return null when the matching behaviour is absent.
        /// </summary>
        public UIPointable.IsPressedChangedEvent IsPressedChanged => Extensions.Ref(Pointable)?.IsPressedChanged;

        // Clickable
        public UIClickable.ClickedEvent PointerClicked => Extensions.Ref(Clickable)?.PointerClicked;
        public UIClickable.ClickedEvent Submitted => Extensions.Ref(Clickable)?.Submitted;
        public UIClickable.ClickedEvent Clicked => Extensions.Ref(Clickable)?.Clicked;

        // Disableable
        public UIDisableable.IsInteractableChangedEvent IsInteractableChanged => Extensions.Ref(Disableable)?.IsInteractableChanged;

        // Toggleable
        public UIToggleable.IsToggledChangedUnityEvent IsToggledChanged => Extensions.Ref(Toggleable)?.IsToggledChanged;

        protected virtual void Initialise()
        {
            if (!m_IsInitialised)
            {
                m_IsInitialised = true;
                m_Animations = GetComponent<UIAnimations>();
                m_Clickable = GetComponent<UIClickable>();
                m_Selectable = GetComponent<UISelectable>();
                m_Pointable = GetComponent<UIPointable>();
                m_Disableable = GetComponent<UIDisableable>();
                m_Toggleable = GetComponent<UIToggleable>();
                m_Navigable = GetComponent<UINavigable>();
                m_Draggable = GetComponent<UIDraggable>();
                m_Text = GetComponent<TextView>();
                m_InputAction = GetComponent<UIInputAction>();
            }
        }

        private T Get<T>(ref T value) where T : UnityEngine.Object
        {
            Initialise();
            // The result is stored back through ref so later reads reuse it; while the behaviour
            // is still absent, each read repeats GetComponent.
            return value = Extensions.Ref(value) ?? GetComponent<T>();
        }
    }
}
