/*
 * Tints one Graphic to show the interaction state of its object. Pointer events set the hover and
 * press flags. Selection, toggle and interactability come from optional UISelectable, UIToggleable
 * and UIDisableable components on the same object. Every change calls Sync, which picks one colour
 * by fixed priority and cross-fades to it over m_Duration. On activation the three
 * component-driven flags are read again and the colour snaps with no fade.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Graphic = UnityEngine.UI.Graphic;

namespace Scaffold.UI
{
    [DisallowMultipleComponent]
    public class UIColourAnimations : LifecycleBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private Graphic m_Image;
        [SerializeField] private float m_Duration = 0.1f;
        [SerializeField] private Color m_NormalColour = Color.white;
        [SerializeField] private Color m_DisabledColour = Color.gray;
        [SerializeField] private Color m_PressedColour = Color.red;
        [SerializeField] private Color m_ToggledColour = Color.green;
        [SerializeField] private Color m_SelectedColour = Color.blue;
        [SerializeField] private Color m_HoveredColour = Color.cyan;

        /// <summary>
        /// Found once in OnAwake; a missing component never sets its flag, so that flag stays
        /// false.
        /// </summary>
        private UISelectable m_Selectable;
        private UIToggleable m_Toggleable;
        private UIDisableable m_Disableable;

        /// <summary>
        /// Only the last-known value of each flag is kept. Hover and press come from pointer events
        /// alone and are not re-read in OnActivated.
        /// </summary>
        private bool m_IsDisabled;
        private bool m_IsToggled;
        private bool m_IsPressed;
        private bool m_IsSelected;
        private bool m_IsHovered;

        private Color m_TargetColour;

        protected override void OnAwake()
        {
            base.OnAwake();

            m_Selectable = GetComponent<UISelectable>();
            m_Toggleable = GetComponent<UIToggleable>();
            m_Disableable = GetComponent<UIDisableable>();

            if (m_Selectable != null)
            {
                m_Selectable.IsSelectedChanged += Selectable_IsSelectedChanged;
            }

            if (m_Toggleable != null)
            {
                m_Toggleable.IsToggledChanged.AddListener(Toggleable_IsToggledChanged);
            }

            if (m_Disableable != null)
            {
                m_Disableable.IsInteractableChanged.AddListener(Disableable_IsInteractableChanged);
            }
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            // The component flags are read straight from their sources, and Sync(true) snaps to
            // the result even when the target colour is unchanged.
            m_IsDisabled = m_Disableable != null && !m_Disableable.IsInteractable;
            m_IsToggled = m_Toggleable != null && m_Toggleable.IsToggled;
            m_IsSelected = m_Selectable != null && m_Selectable.IsSelected;
            Sync(true);
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            m_IsHovered = true;
            Sync();
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            m_IsHovered = false;
            Sync();
        }

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            m_IsPressed = true;
            Sync();
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            m_IsPressed = false;
            Sync();
        }

        private void Selectable_IsSelectedChanged(UISelectable selectable, bool isSelected, UISelectable.SelectionTypes selectionType)
        {
            m_IsSelected = isSelected;
            Sync();
        }

        private void Toggleable_IsToggledChanged(UIToggleable toggleable, bool isToggled)
        {
            m_IsToggled = isToggled;
            Sync();
        }

        private void Disableable_IsInteractableChanged(UIDisableable disableable, bool isInteractable)
        {
            // Stored inverted because the source reports interactability, while disabled is the
            // flag with top priority in Sync.
            m_IsDisabled = !isInteractable;
            Sync();
        }
        
        private void SetTargetColour(Color colour, bool immediate)
        {
            // The fade only restarts when the target changes or the colour must snap, so repeated
            // Sync calls don't restart a fade that is running. The first target is the default
            // Color, which is zero, so the first sync always starts a fade unless a colour is
            // exactly that.
            if (m_TargetColour != colour || immediate)
            {
                m_TargetColour = colour;
                // CrossFadeColor fades the CanvasRenderer colour, which tints on top of the
                // Graphic's own colour. The trailing true arguments ignore time scale and fade
                // both alpha and RGB. A duration of 0 applies the colour at once.
                m_Image.Ref()?.CrossFadeColor(m_TargetColour, immediate ? 0 : m_Duration, true, true, true);
            }
        }

        /// <summary>
        /// Priority runs disabled, toggled, pressed, selected, hovered, then normal, and only the
        /// first true flag counts. A toggled control that is pressed keeps its toggled colour, and
        /// a hovered control that is also selected shows the selected colour.
        /// </summary>
        private void Sync(bool immediate = false)
        {
            if (m_IsDisabled)
            {
                SetTargetColour(m_DisabledColour, immediate);
            }
            else if (m_IsToggled)
            {
                SetTargetColour(m_ToggledColour, immediate);
            }
            else if (m_IsPressed)
            {
                SetTargetColour(m_PressedColour, immediate);
            }
            else if (m_IsSelected)
            {
                SetTargetColour(m_SelectedColour, immediate);
            }
            else if (m_IsHovered)
            {
                SetTargetColour(m_HoveredColour, immediate);
            }
            else
            {
                SetTargetColour(m_NormalColour, immediate);
            }
        }

    }
}
