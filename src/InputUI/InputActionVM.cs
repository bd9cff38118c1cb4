/*
 * Shows one input action as a prompt: a label plus one cloned part view for each binding part that
 * the UI manager resolves to icons. The action is set in the inspector or through SetContext,
 * which swaps the started, performed and cancelled listeners that drive the two indicator objects.
 * Context changes, scheme changes, rebinds and icon changes only raise a dirty flag, and Update or
 * activation then runs Sync, which destroys all part views and rebuilds them from fresh binding
 * data. Scheme and rebind events are listened to only while the view is active, whereas icon
 * changes are listened to from Start until destruction.
 */
using Scaffold.Bindings;
using Scaffold.Input;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Scaffold.InputUI
{
    /// <summary>
    /// Controls an input action prompt fragment.
    /// </summary>
    public class InputActionVM : LifecycleBehaviour
    {
        #region Inspector

        /// <summary>
        /// This theme is passed to the UI manager; -1 leaves the choice to the manager's current
        /// theme.
        /// </summary>
        [SerializeField, Min(-1)] private int m_ThemeId = -1;
        [SerializeField] private InputActionRef m_Action;
        /// <summary>
        /// Selects the binding part handed to GetBindingInfo; SetContext overwrites it and stores
        /// null when no part id is given.
        /// </summary>
        [SerializeField] private string m_PartId;
        [SerializeField] private TextView m_LabelText;
        [SerializeField] private InputBindingPartVM m_PartTemplate;
        [SerializeField] private GameObject m_StartedIndicator;
        [SerializeField] private GameObject m_PerformedIndicator;

        #endregion // Inspector

        #region Fields

        private readonly List<InputBindingPartVM> m_PartItems = new List<InputBindingPartVM>();

        private ServiceRef<IInputManager> m_InputManager;
        private ServiceRef<IInputUIManager> m_InputUIManager;

        private BindingInfo m_BindingInfo;
        private UIBindingInfo m_UIBindingInfo;

        private string m_Label;
        private bool m_IsPerforming;
        private bool m_IsDirty;

        #endregion // Fields

        #region LifecycleBehaviour

        protected override void OnAwake()
        {
            base.OnAwake();
            m_PartTemplate.Ref()?.gameObject.SetActive(false);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (m_InputUIManager.Ref != null)
            {
                m_InputUIManager.Ref.IconsChanged += InputUIManager_IconsChanged;
            }
            m_StartedIndicator.Ref()?.SetActive(false);
            m_PerformedIndicator.Ref()?.SetActive(false);
            // An action set in the scene is listened to from here; removing first keeps one
            // registration when SetContext ran before Start.
            m_Action.UnregisterListeners(Action_Started, Action_Performed, Action_Cancelled);
            m_Action.RegisterListeners(Action_Started, Action_Performed, Action_Cancelled);
        }

        protected override void OnDestroyed()
        {
            base.OnDestroyed();
            // Clearing the context unregisters the action listeners before the object goes away.
            SetContext(null, null);
            if (m_InputUIManager.Ref != null)
            {
                m_InputUIManager.Ref.IconsChanged -= InputUIManager_IconsChanged;
            }
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            if (m_InputManager.Ref != null)
            {
                m_InputManager.Ref.SchemeChanged += InputManager_SchemeChanged;
                m_InputManager.Ref.RebindComplete += InputManager_RebindComplete;
            }
            Sync();
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            if (m_InputManager.HasRef)
            {
                m_InputManager.Ref.SchemeChanged -= InputManager_SchemeChanged;
                m_InputManager.Ref.RebindComplete -= InputManager_RebindComplete;
            }
        }

        protected void Update()
        {
            if (m_IsDirty)
                Sync();
        }

        #endregion // LifecycleBehaviour

        public InputActionRef Context { get { return m_Action; } }
        public string PartId { get { return m_PartId; } }
        public string Label { get { return m_Label; } }

        public void SetContext(InputActionRef context)
        {
            SetContext(context, string.Empty);
        }

        /// <summary>
        /// The old listeners are removed before the reference is replaced, so no earlier action
        /// keeps callbacks into this view. A null action leaves a default reference with no
        /// listeners. The label and part id are stored as given, and the rebuild waits for the next
        /// Sync.
        /// </summary>
        public void SetContext(InputAction action, string label, string partId = null)
        {
            if (m_Action.Action != null)
            {
                m_Action.UnregisterListeners(Action_Started, Action_Performed, Action_Cancelled);
            }

            m_Action = action == null ? default : new InputActionRef(action);
            m_PartId = partId;
            m_Label = label;

            if (m_Action.Action != null)
            {
                m_Action.RegisterListeners(Action_Started, Action_Performed, Action_Cancelled);
            }

            m_IsDirty = true;
        }

        public void SetLabel(string label)
        {
            if (m_Label != label)
            {
                m_Label = label;
                m_IsDirty = true;
            }
        }

        /// <summary>
        /// On start, only the started indicator is shown and the performing flag is cleared; on
        /// perform, the view switches to the performed indicator; on cancel, both indicators are
        /// hidden.
        /// </summary>
        private void Action_Started(InputAction.CallbackContext context)
        {
            m_StartedIndicator.Ref()?.SetActive(true);
            m_PerformedIndicator.Ref()?.SetActive(false);
            m_IsPerforming = false;
        }

        private void Action_Performed(InputAction.CallbackContext context)
        {
            m_StartedIndicator.Ref()?.SetActive(false);
            m_PerformedIndicator.Ref()?.SetActive(true);

            if (!m_IsPerforming)
            {
                m_IsPerforming = true;
            }
        }

        private void Action_Cancelled(InputAction.CallbackContext context)
        {
            m_StartedIndicator.Ref()?.SetActive(false);
            m_PerformedIndicator.Ref()?.SetActive(false);
            m_IsPerforming = false;
        }

        private void InputManager_RebindComplete(InputActionRef action)
        {
            m_IsDirty = true;
        }

        /// <summary>
        /// The part views are destroyed first in every case, so with no action or no input manager
        /// the prompt is left with no parts and an unchanged label.
        /// </summary>
        private void Sync()
        {
            m_IsDirty = false;
            DestroyPartItems();

            if (m_Action.Action != null && m_InputManager.Ref != null)
            {
                m_BindingInfo = m_InputManager.Ref.GetBindingInfo(m_Action, m_PartId);
                // Without a UI manager this value is null, CreatePartItems adds nothing, and only
                // the label is shown.
                m_UIBindingInfo = m_InputUIManager.Ref?.GetUIBindingInfo(m_Action, m_BindingInfo, m_ThemeId);
                // An empty or null label falls back to the action's name; for example, SetContext
                // with only a reference passes an empty string, so the name is shown.
                string label = (string.IsNullOrEmpty(m_Label) ? m_Action.Name : m_Label);
                m_LabelText.Ref()?.SetText(label);
                CreatePartItems();
            }
        }

        private void DestroyPartItems()
        {
            foreach (var item in m_PartItems)
            {
                Destroy(item.gameObject);
            }
            m_PartItems.Clear();
        }

        /// <summary>
        /// Makes one clone of the hidden part template for each UI part, named by its index such as
        /// "Part: 0" and "Part: 1", and places it beside the template under the same parent.
        /// </summary>
        private void CreatePartItems()
        {
            if (m_PartTemplate == null)
                return;

            if (m_UIBindingInfo == null)
                return;

            for (int i = 0; i < m_UIBindingInfo.NumParts; ++i)
            {
                UIBindingInfo.Part part = m_UIBindingInfo.GetPart(i);

                InputBindingPartVM item = Instantiate(m_PartTemplate, m_PartTemplate.transform.parent, false);
                item.SetContext(part);
                item.name = string.Format("Part: {0}", i);
                item.gameObject.SetActive(true);

                m_PartItems.Add(item);
            }
        }

        private void InputManager_SchemeChanged(Schemes scheme)
        {
            m_IsDirty = true;
        }

        private void InputUIManager_IconsChanged()
        {
            m_IsDirty = true;
        }
    }
}
