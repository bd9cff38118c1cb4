/*
 * Tracks whether a widget holds the EventSystem selection, drives a Selected animation state from
 * that, and reports each change with its cause. Each instance joins a static list when it starts
 * and leaves it when destroyed, and UINavigable searches read that list through AllEnabled. On
 * activation it reads the current selection and listens for input scheme changes. On deactivation
 * it stops listening and clears its state. SelectionHelper can mark it selected, with a cause,
 * through NotifySelected before the EventSystem's OnSelect arrives.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

using Scaffold.Input;

namespace Scaffold.UI
{
    [DisallowMultipleComponent]
    public class UISelectable : LifecycleBehaviour, ISelectHandler, IDeselectHandler
    {
        public enum SelectionTypes
        {
            None,
            Initial,
            PointerEnter,
            Navigation,
        }

        public delegate void IsSelectedChangedDelegate(UISelectable selectable, bool isSelected, SelectionTypes selectionType);

        public delegate void NavigatedToDelegate(UISelectable selectable);

        public event IsSelectedChangedDelegate IsSelectedChanged;

        public event NavigatedToDelegate NavigatedTo;

        /// <summary>
        /// Holds instances from OnStart to OnDestroyed, so a widget whose Start has not run yet is
        /// missing from All and AllEnabled.
        /// </summary>
        private static readonly List<UISelectable> ms_AllSelectables = new List<UISelectable>();
        
        public static IEnumerable<UISelectable> All => ms_AllSelectables;

        public static IEnumerable<UISelectable> AllEnabled => ms_AllSelectables.Where(s => s.gameObject.activeInHierarchy);

        public bool IsSelectable
        {
            get => m_IsSelectable;
            set => m_IsSelectable = value;
        }

        public bool IsSelected => m_IsSelected;

        /// <summary>
        /// Needs both the serialized flag and an interactable object; Select ignores this check
        /// when forced.
        /// </summary>
        public bool IsSelectableInHierarchy => m_IsSelectable && InteractableHelper.IsInteractable(gameObject);

        [SerializeField]
        private bool m_IsSelectable = true;

        [SerializeField]
        private string m_SelectedAnimID = "Selected";
        
        [SerializeField]
        private bool m_ShowSelectedInTouch = false;

        private ServiceRef<IInputManager> m_InputManager;

        private UIAnimations m_Animations;

        private bool m_IsSelected;
        
        
        protected override void OnAwake()
        {
            base.OnAwake();
            m_Animations = GetComponent<UIAnimations>();
        }

        protected override void OnStart()
        {
            base.OnStart();
            ms_AllSelectables.Add(this);
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            
            if (m_InputManager.Ref != null)
                m_InputManager.Ref.SchemeChanged += InputManager_SchemeChanged;
            
            // Re-reads the selection because it may have changed while this widget was inactive,
            // and deactivation forces m_IsSelected to false.
            m_IsSelected = SelectionHelper.GetSelected() == gameObject;
            
            SyncSelectedAnim(true);
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            
            if (m_InputManager.HasRef)
                m_InputManager.Ref.SchemeChanged -= InputManager_SchemeChanged;
            
            m_IsSelected = false;
            SyncSelectedAnim(true);
        }

        protected override void OnDestroyed()
        {
            base.OnDestroyed();
            ms_AllSelectables.Remove(this);
        }

        public void OnSelect(BaseEventData eventData)
        {
            if (m_IsSelected)
            {
                return;
            }

            m_IsSelected = true;
            SyncSelectedAnim();
            
            // EventSystem callbacks carry no cause, so the type is None. SelectionHelper calls
            // NotifySelected first with the real cause, and then this returns early.
            IsSelectedChanged?.Invoke(this, m_IsSelected, SelectionTypes.None);
            
            eventData.Use();
        }

        /// <summary>
        /// Deselection has no path here that carries a cause, so it always reports None.
        /// </summary>
        public void OnDeselect(BaseEventData eventData)
        {
            if (!m_IsSelected)
            {
                return;
            }

            m_IsSelected = false;
            SyncSelectedAnim();
            
            IsSelectedChanged?.Invoke(this, m_IsSelected, SelectionTypes.None);
            
            eventData.Use();
        }

        /// <summary>
        /// UINavigable.OnMove calls this before it sets the selected object to this widget, so
        /// NavigatedTo listeners run while the previous widget is still selected.
        /// </summary>
        public void OnNavigatedTo(BaseEventData eventData)
        {
            NavigatedTo?.Invoke(this);
            eventData.Use();
        }

        public void Select(bool force = false)
        {
            if (IsSelectableInHierarchy || force)
                SelectionHelper.SetSelected(gameObject);
        }

        /// <summary>
        /// Sets the selected state independently of the EventSystem.SetSelectedGameObject().
        /// This must be called _before_ EventSystem.SetSelectedGameObject() fires its callbacks,
        /// as SelectionHelper does.
        /// </summary>
        internal void NotifySelected(SelectionTypes selectionType)
        {
            if (m_IsSelected)
                return;
            
            m_IsSelected = true;
            SyncSelectedAnim();
            
            IsSelectedChanged?.Invoke(this, m_IsSelected, selectionType);
        }
        
        /// <summary>
        /// The shown state can differ from IsSelected: in the Touch scheme the Selected state stays
        /// off unless m_ShowSelectedInTouch is set. With no input manager the scheme is null, which
        /// is not Touch, so the state follows IsSelected. Scheme changes re-run this, so the state
        /// updates without any change in selection.
        /// </summary>
        private void SyncSelectedAnim(bool immediate = false)
        {
            bool showSelectedState = IsSelected;
            if (!m_ShowSelectedInTouch)
            {
                var scheme = m_InputManager.Ref?.Scheme;
                if (scheme == Schemes.Touch)
                    showSelectedState = false;
            }

            m_Animations.Ref()?.SetState(m_SelectedAnimID, showSelectedState, immediate);
        }
        
        private void InputManager_SchemeChanged(Schemes scheme)
        {
            SyncSelectedAnim();
        }
    }
}
