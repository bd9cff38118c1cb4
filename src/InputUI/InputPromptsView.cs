/*
 * Shows or hides the action prompts found among its children, based on the prompt manager's
 * visibility setting for each action. The prompts are collected once at Start. While the view is
 * active, any change from the prompt manager or in the active action maps runs Sync again.
 */
using System;
using UnityEngine;

namespace Scaffold.InputUI
{
    public class InputPromptsView : LifecycleBehaviour
    {
        #region Fields

        private InputActionVM[] m_Prompts = Array.Empty<InputActionVM>();
        private ServiceRef<IInputPromptManager> m_InputPromptsManager;
        private ServiceRef<Input.IInputManager> m_InputManager;

        #endregion // Fields

        #region LifecycleBehaviour

        protected override void OnStart()
        {
            base.OnStart();
            // The array is filled only here, so children added after Start are not part of it.
            m_Prompts = GetComponentsInChildren<InputActionVM>();
        }

        protected override void OnActivated()
        {
            base.OnActivated();

            if (m_InputPromptsManager.Ref != null)
            {
                m_InputPromptsManager.Ref.Changed += InputPromptsManager_Changed;
            }

            if (m_InputManager.Ref != null)
            {
                m_InputManager.Ref.ActiveActionMapsChanged += InputManager_ActiveActionMapsChanged;
            }

            Sync();
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();

            if (m_InputPromptsManager.HasRef)
            {
                m_InputPromptsManager.Ref.Changed -= InputPromptsManager_Changed;
            }
            if (m_InputManager.HasRef)
            {
                m_InputManager.Ref.ActiveActionMapsChanged -= InputManager_ActiveActionMapsChanged;
            }
        }

        #endregion // LifecycleBehaviour

        /// <summary>
        /// Syncs all input prompts.
        /// </summary>
        private void Sync()
        {
            if (m_Prompts == null)
                return;

            var manager = m_InputPromptsManager.Ref;
            // Without a prompt manager, no prompt's visibility is changed.
            if (manager == null)
                return;

            // Null entries are skipped, and prompts with no action keep whatever active state they
            // had; only bound prompts are shown or hidden.
            foreach (var prompt in m_Prompts)
            {
                if (prompt == null)
                    continue;

                if (prompt.Context.Action != null)
                {
                    bool isVisible = manager.IsVisible(prompt.Context.Action);
                    prompt.gameObject.SetActive(isVisible);
                }
            }
        }

        private void InputPromptsManager_Changed()
        {
            Sync();
        }

        private void InputManager_ActiveActionMapsChanged()
        {
            Sync();
        }
    }
}
