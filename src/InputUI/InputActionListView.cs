/*
 * Builds a row of action prompts by cloning a hidden template view for each action, and keeps a
 * list pairing each action with its clone, its override label and its own enabled flag. Actions
 * set in the inspector are added at start, and callers can add, relabel, remove or enable prompts
 * at runtime. Changes to the list only mark it dirty; the next Update or activation then runs one
 * Sync, which shows a clone only when both its own flag and the action itself are enabled. A
 * change of active action maps on the input manager also marks the list dirty, so prompts follow
 * map switches.
 */
using Scaffold.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scaffold.InputUI
{
    /// <summary>
    /// Layout of input action prompts.
    /// </summary>
    public class InputActionListView : LifecycleBehaviour
    {
        #region Types

        /// <summary>
        /// Stored by value in the list, so an edit goes through a copy that is then written back to
        /// the same index.
        /// </summary>
        [Serializable]
        private struct PromptInfo
        {
            public InputActionRef m_Action;
            public InputActionVM m_View;
            public bool m_IsEnabled;
            public string m_OverrideLabel;
        }

        #endregion

        #region Inspector

        [SerializeField] private InputActionRef[] m_Actions;
        [SerializeField] private InputActionVM m_Template;

        #endregion // Inspector

        #region Fields

        private readonly List<PromptInfo> m_Prompts = new List<PromptInfo>();
        private ServiceRef<IInputManager> m_InputManager;
        private bool m_IsDirty;

        #endregion // Fields

        #region LifecycleBehaviour

        protected override void OnAwake()
        {
            base.OnAwake();
            // The template is only a source for clones, so it is hidden and never shown as a
            // prompt itself.
            m_Template.Ref()?.gameObject.SetActive(false);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (m_InputManager.Ref != null)
            {
                m_InputManager.Ref.ActiveActionMapsChanged += InputManager_ActiveActionMapsChanged;
            }
            if (m_Actions.Any())
            {
                AddRange(m_Actions);
            }
        }

        protected override void OnDestroyed()
        {
            base.OnDestroyed();
            if (m_InputManager.Ref != null)
            {
                m_InputManager.Ref.ActiveActionMapsChanged -= InputManager_ActiveActionMapsChanged;
            }
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            Sync();
        }

        /// <summary>
        /// Several changes in one frame only set the flag, so they cost a single Sync here.
        /// </summary>
        protected void Update()
        {
            if (m_IsDirty)
                Sync();
        }

        #endregion // LifecycleBehaviour

        public IEnumerable<InputActionRef> Actions
        {
            get { return m_Prompts.Select((a) => a.m_Action); }
        }
        public void AddRange(IEnumerable<InputActionRef> actions)
        {
            if (actions == null)
                return;

            foreach (var action in actions)
            {
                Add(action, null);
            }
        }

        /// <summary>
        /// Returns false when there is no bound action or no template. For an action already in the
        /// list, no new clone is made: a different override label is applied to the existing view,
        /// and true is still returned when the label is the same.
        /// </summary>
        public bool Add(InputActionRef action, string overrideLabel = null)
        {
            if (action.Action == null)
                return false;

            if (m_Template == null)
                return false;

            int index = GetIndex(action);
            if (index >= 0)
            {
                if (m_Prompts[index].m_OverrideLabel != overrideLabel)
                {
                    PromptInfo prompt = m_Prompts[index];
                    prompt.m_OverrideLabel = overrideLabel;
                    m_Prompts[index] = prompt;
                    prompt.m_View.SetLabel(overrideLabel);
                    m_IsDirty = true;
                }
            }
            else
            {
                // The clone goes under the template's parent, so it lands in the same layout, and
                // it is activated explicitly because the template was hidden in OnAwake.
                InputActionVM view = Instantiate(m_Template, m_Template.transform.parent, false);
                view.SetContext(action, overrideLabel);
                view.gameObject.SetActive(true);
                PromptInfo prompt = new PromptInfo()
                {
                    m_Action = action,
                    m_View = view,
                    m_OverrideLabel = overrideLabel,
                    m_IsEnabled = true
                };
                m_Prompts.Add(prompt);
                m_IsDirty = true;
            }

            return true;
        }

        public bool Remove(InputActionRef action)
        {
            int index = GetIndex(action);
            if (index < 0)
                return false;

            var promptInfo = m_Prompts[index];
            if (promptInfo.m_View != null)
            {
                Destroy(promptInfo.m_View.gameObject);
            }
            m_Prompts.RemoveAt(index);
            m_IsDirty = true;
            return true;
        }

        public void RemoveAll()
        {
            // Removing from the end keeps the earlier indices stable and avoids shifting the list
            // on each pass.
            while (m_Prompts.Count > 0)
            {
                Remove(m_Prompts[m_Prompts.Count - 1].m_Action);
            }
        }

        public bool SetIsEnabled(InputActionRef action, bool isEnabled)
        {
            int index = GetIndex(action);
            if (index < 0)
                return false;

            if (m_Prompts[index].m_IsEnabled != isEnabled)
            {
                PromptInfo prompt = m_Prompts[index];
                prompt.m_IsEnabled = isEnabled;
                m_Prompts[index] = prompt;
                m_IsDirty = true;
            }
            return true;
        }

        /// <summary>
        /// Searches the list in order by equality of the action reference and returns the first
        /// match, or -1, which Add, Remove and SetIsEnabled treat as not listed.
        /// </summary>
        private int GetIndex(InputActionRef action)
        {
            for (int i = 0; i < m_Prompts.Count; ++i)
            {
                if (m_Prompts[i].m_Action == action)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Syncs all input prompts.
        /// </summary>
        private void Sync()
        {
            m_IsDirty = false;

            foreach (var prompt in m_Prompts)
            {
                InputActionVM view = prompt.m_View;
                if (view == null)
                    continue;

                // For example, a prompt enabled through SetIsEnabled whose action is currently
                // disabled stays hidden; both conditions must hold.
                view.gameObject.SetActive(prompt.m_IsEnabled && prompt.m_Action.IsEnabled);
            }
        }

        private void InputManager_ActiveActionMapsChanged()
        {
            m_IsDirty = true;
        }
    }
}
