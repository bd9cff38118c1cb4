/*
 * Scrolls a UIScrollRect so a UISelectable becomes visible when it is selected, with four flags
 * choosing which kinds of selection trigger the scroll. The selectable and scroll rect come from
 * the fields or, if unset, are looked up in OnStart. Handlers added on activation and removed on
 * deactivation all funnel into ScrollTo, which calls UIExtensions.EnsureVisibility with the
 * configured padding and duration.
 */
using UnityEngine;

namespace Scaffold.UI
{
    /// <summary>
    /// Scrolls a <see cref="UIScrollRect"/> so that this <see cref="UISelectable"/> is in view when it is selected.
    /// </summary>
    internal sealed class UIScrollToOnSelect : LifecycleBehaviour
    {
        /************************************************************************************************************************/

        [SerializeField]
        private bool m_OnInitial = true;
        /// <summary>
        /// This flag also governs the separate NavigatedTo event, not only Navigation-type
        /// selections.
        /// </summary>
        [SerializeField]
        private bool m_OnNavigation = true;
        [SerializeField]
        private bool m_OnNone;
        [SerializeField]
        private bool m_OnPointerEnter;
        [SerializeField]
        private UISelectable m_Selectable;
        [SerializeField]
        private UIScrollRect m_ScrollRect;
        /// <summary>
        /// Padding and duration are passed unchanged to UIExtensions.EnsureVisibility.
        /// </summary>
        [SerializeField]
        private float m_Padding = 100;
        [SerializeField]
        private float m_Duration = 0.1f;

        /************************************************************************************************************************/

        protected override void OnStart()
        {
            base.OnStart();
            if (m_Selectable == null)
                m_Selectable = GetComponent<UISelectable>();
            // GetComponentInParent checks this GameObject first, then its ancestors.
            if (m_ScrollRect == null)
                m_ScrollRect = GetComponentInParent<UIScrollRect>();
        }


        protected override void OnActivated()
        {
            base.OnActivated();
            if (m_Selectable != null)
            {
                m_Selectable.IsSelectedChanged += Selectable_IsSelectedChanged;
                m_Selectable.NavigatedTo += Selectable_NavigatedTo;
            }
            // Handles a selectable that is already selected at activation, which the handlers just
            // added would not report. Ref()?.IsSelected is true treats a missing selectable as not
            // selected.
            if (m_OnInitial && m_Selectable.Ref()?.IsSelected is true)
                ScrollTo();
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            if (m_Selectable != null)
            {
                m_Selectable.IsSelectedChanged -= Selectable_IsSelectedChanged;
                m_Selectable.NavigatedTo -= Selectable_NavigatedTo;
            }
        }

        /************************************************************************************************************************/

        private void ScrollTo()
        {
            // Every caller runs only when m_Selectable is non-null: handlers are added only for a
            // non-null selectable, and the activation path requires IsSelected. That leaves only
            // the scroll rect to check here.
            if (m_ScrollRect.Ref() is not { } scrollRect)
                return;
            UIExtensions.EnsureVisibility(scrollRect, m_Selectable.GetRT(), m_Padding, m_Duration);
        }


        /************************************************************************************************************************/

        private void Selectable_IsSelectedChanged(UISelectable selectable, bool isSelected, UISelectable.SelectionTypes selectionType)
        {
            // Deselection never scrolls.
            if (!isSelected)
                return;

            // Example: with the defaults, a Navigation selection scrolls but a PointerEnter
            // selection does not, because m_OnPointerEnter starts false.
            switch (selectionType)
            {
                case UISelectable.SelectionTypes.None:
                    if (m_OnNone)
                        ScrollTo();
                    break;
                case UISelectable.SelectionTypes.Initial:
                    if (m_OnInitial)
                        ScrollTo();
                    break;
                case UISelectable.SelectionTypes.PointerEnter:
                    if (m_OnPointerEnter)
                        ScrollTo();
                    break;
                case UISelectable.SelectionTypes.Navigation:
                    if (m_OnNavigation)
                        ScrollTo();
                    break;
                default:
                    break;
            }
        }


        private void Selectable_NavigatedTo(UISelectable selectable)
        {
            if (m_OnNavigation)
                ScrollTo();
        }

        /************************************************************************************************************************/
    }
}
