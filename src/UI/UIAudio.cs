/*
 * Turns interaction events of a UIComponent into sound effects. On activation it resolves the
 * component and subscribes one handler per UnityEvent, plus two C# events on its Selectable;
 * deactivation removes the same handlers. Every handler picks one SoundEffect field, often by a
 * boolean such as hovered or pressed, and routes it through PlaySfx.
 */
using Scaffold.Audio;
using UnityEngine;
using UnityEngine.Events;

namespace Scaffold.UI
{
    /// <summary>
    /// Plays audio bound to <see cref="UIComponent"/> events.
    /// </summary>
    public class UIAudio : LifecycleBehaviour
    {
        /************************************************************************************************************************/

        [SerializeField]
        private UIComponent m_UIComponent;
        [SerializeField]
        private SoundEffect m_SelectedSfx;
        [SerializeField]
        private SoundEffect m_DeselectedSfx;
        [SerializeField]
        private SoundEffect m_NavigatedToSfx;
        [SerializeField]
        private SoundEffect m_PointerNavigatedToSfx;
        [SerializeField]
        private SoundEffect m_InitialNavigatedToSfx;
        [SerializeField]
        private SoundEffect m_ClickedSfx;
        [SerializeField]
        private SoundEffect m_PointerClickedSfx;
        [SerializeField]
        private SoundEffect m_SubmittedSfx;
        [SerializeField]
        private SoundEffect m_EnterSfx;
        [SerializeField]
        private SoundEffect m_ExitSfx;
        [SerializeField]
        private SoundEffect m_PressedSfx;
        [SerializeField]
        private SoundEffect m_ReleasedSfx;
        [SerializeField]
        private SoundEffect m_InteractableSfx;
        [SerializeField]
        private SoundEffect m_NotInteractableSfx;
        [SerializeField]
        private SoundEffect m_ToggledSfx;
        [SerializeField]
        private SoundEffect m_UntoggledSfx;

        /************************************************************************************************************************/

        protected override void OnActivated()
        {
            base.OnActivated();
            // Resolved only when not assigned in the inspector. GetComponentInParent also checks
            // this GameObject first, and the result stays in the field, so later activations reuse
            // it.
            if (m_UIComponent == null)
                m_UIComponent = GetComponentInParent<UIComponent>();
            if (m_UIComponent != null)
            {
                // Each UnityEvent is accessed with ?., so an event field left null is skipped
                // instead of throwing.
                m_UIComponent.PointerClicked?.AddListener(UIComponent_PointerClicked);
                m_UIComponent.Submitted?.AddListener(UIComponent_Submitted);
                m_UIComponent.Clicked?.AddListener(UIComponent_Clicked);
                m_UIComponent.IsHoveredChanged?.AddListener(UIComponent_IsHoveredChanged);
                m_UIComponent.IsPressedChanged?.AddListener(UIComponent_IsPressedChanged);
                m_UIComponent.IsInteractableChanged?.AddListener(UIComponent_IsInteractableChanged);
                m_UIComponent.IsToggledChanged?.AddListener(UIComponent_IsToggledChanged);
                // Selection events live on the optional Selectable, not on the UIComponent itself.
                // They are C# events, which is why += is used here rather than AddListener.
                if (m_UIComponent.Selectable != null)
                {
                    m_UIComponent.Selectable.IsSelectedChanged += Selectable_IsSelectedChanged;
                    m_UIComponent.Selectable.NavigatedTo += Selectable_NavigatedTo;
                }
            }
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            // Mirrors OnActivated handler for handler. A handler added there and not removed here
            // would keep playing sounds for this component while it is inactive.
            if (m_UIComponent != null)
            {
                m_UIComponent.PointerClicked?.RemoveListener(UIComponent_PointerClicked);
                m_UIComponent.Submitted?.RemoveListener(UIComponent_Submitted);
                m_UIComponent.Clicked?.RemoveListener(UIComponent_Clicked);
                m_UIComponent.IsHoveredChanged?.RemoveListener(UIComponent_IsHoveredChanged);
                m_UIComponent.IsPressedChanged?.RemoveListener(UIComponent_IsPressedChanged);
                m_UIComponent.IsInteractableChanged?.RemoveListener(UIComponent_IsInteractableChanged);
                m_UIComponent.IsToggledChanged?.RemoveListener(UIComponent_IsToggledChanged);
                if (m_UIComponent.Selectable != null)
                {
                    m_UIComponent.Selectable.IsSelectedChanged -= Selectable_IsSelectedChanged;
                    m_UIComponent.Selectable.NavigatedTo -= Selectable_NavigatedTo;
                }
            }
        }

        /************************************************************************************************************************/

        private void PlaySfx(SoundEffect sfx)
        {
            // Ref() is applied before ?., so Play is skipped whenever Ref() yields null.
            sfx.Ref()?.Play();
        }

        /************************************************************************************************************************/

        private void UIComponent_PointerClicked(UIClickable clickable)
        {
            // The clickable argument is unused. Pointer clicks, submits and generic clicks each
            // have their own sound.
            PlaySfx(m_PointerClickedSfx);
        }

        private void UIComponent_Submitted(UIClickable clickable)
        {
            PlaySfx(m_SubmittedSfx);
        }

        private void UIComponent_Clicked(UIClickable clickable)
        {
            PlaySfx(m_ClickedSfx);
        }

        /************************************************************************************************************************/

        private void UIComponent_IsHoveredChanged(UIPointable pointable, bool isHovered)
        {
            // One event covers both directions: true plays m_EnterSfx and false plays m_ExitSfx.
            PlaySfx(isHovered ? m_EnterSfx : m_ExitSfx);
        }

        private void UIComponent_IsPressedChanged(UIPointable pointable, bool isPressed)
        {
            PlaySfx(isPressed ? m_PressedSfx : m_ReleasedSfx);
        }

        private void UIComponent_IsInteractableChanged(UIDisableable disableable, bool isInteractable)
        {
            PlaySfx(isInteractable ? m_InteractableSfx : m_NotInteractableSfx);
        }

        private void UIComponent_IsToggledChanged(UIToggleable toggleable, bool isToggled)
        {
            PlaySfx(isToggled ? m_ToggledSfx : m_UntoggledSfx);
        }

        /************************************************************************************************************************/

        private void Selectable_IsSelectedChanged(UISelectable selectable, bool isSelected, UISelectable.SelectionTypes selectionType)
        {
            // Only SelectionTypes.None has a deselection sound. For Initial, PointerEnter and
            // Navigation, a deselect passes null, and a selection plays the sound tied to how it
            // was reached. Example: a pointer selection (PointerEnter, true) plays
            // m_PointerNavigatedToSfx, and losing that selection plays nothing here. Any other
            // type is ignored.
            switch (selectionType)
            {
                case UISelectable.SelectionTypes.None:
                    PlaySfx(isSelected ? m_SelectedSfx : m_DeselectedSfx);
                    break;
                case UISelectable.SelectionTypes.Initial:
                    PlaySfx(isSelected ? m_InitialNavigatedToSfx : null);
                    break;
                case UISelectable.SelectionTypes.PointerEnter:
                    PlaySfx(isSelected ? m_PointerNavigatedToSfx : null);
                    break;
                case UISelectable.SelectionTypes.Navigation:
                    PlaySfx(isSelected ? m_NavigatedToSfx : null);
                    break;
                default:
                    break;
            }
        }

        private void Selectable_NavigatedTo(UISelectable selectable)
        {
            // Uses the same sound as a Navigation selection in Selectable_IsSelectedChanged.
            PlaySfx(m_NavigatedToSfx);
        }

        /************************************************************************************************************************/
    }
}
