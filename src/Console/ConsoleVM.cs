/*
 * Unity UI view for the console: a key toggles a panel, submitted text goes to the console
 * service, and the output text mirrors that service's log. OutputChanged only sets a dirty flag,
 * and Update copies the output once per frame, so several prints in one frame cost a single
 * SetText. While the panel is open, the view keeps focus on the input field, passes false to the
 * input service's SetEnabled and lets the arrow keys recall up to twenty earlier inputs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Scaffold.Console
{
    internal sealed class ConsoleVM : MonoBehaviour
    {
        [SerializeField]
        private Key m_ToggleKey = Key.F9;
        [SerializeField]
        private GameObject m_Panel;
        [SerializeField]
        private ScrollRect m_OutputScroll;
        [SerializeField]
        private TMP_Text m_Output;
        [SerializeField]
        private TMP_InputField m_Input;
        private ServiceRef<IConsoleManager> m_ConsoleManager = default;
        private ServiceRef<Scaffold.Input.IInputManager> m_InputManager = default;

        private bool m_IsEnabled;
        /// <summary>
        /// Set by the OutputChanged handler and cleared in Update after the output text is
        /// refreshed.
        /// </summary>
        private bool m_IsOutputDirty;
        private readonly Queue<string> m_History = new Queue<string>();
        private const int ms_MaxHistory = 20;
        /// <summary>
        /// Zero means no recalled entry; n recalls the n-th most recent input.
        /// </summary>
        private int m_HistoryIndex = 0;

        private void Start()
        {
            if(m_ConsoleManager.Ref != null)
            {
                m_ConsoleManager.Ref.OutputChanged += ConsoleManager_OutputChanged;
            }

            if(m_Input != null)
            {
                m_Input.onSubmit.AddListener(Input_Submit);
            }

            SyncOutput();
            // The panel starts hidden to match m_IsEnabled being false, so the first toggle opens
            // it.
            m_Panel.Ref()?.SetActive(false);
            SelectInputField();
        }

        private void OnDestroy()
        {
            if(m_ConsoleManager.HasRef)
            {
                m_ConsoleManager.Ref.OutputChanged -= ConsoleManager_OutputChanged;
            }
        }

        private void Update()
        {
            var keyboard = Keyboard.current;
            if(keyboard != null && keyboard[m_ToggleKey].wasPressedThisFrame)
            {
                Toggle();
            }

            if(m_IsOutputDirty)
            {
                SyncOutput();
                m_IsOutputDirty = false;
            }

            if(m_IsEnabled)
            {
                // Focus is reclaimed on every frame while the console is open, so the input field
                // regains focus after a click elsewhere.
                if(EventSystem.current.currentSelectedGameObject != m_Input.gameObject || !m_Input.isFocused)
                {
                    SelectInputField();
                }

                if(keyboard != null)
                {
                    if(keyboard.upArrowKey.wasPressedThisFrame)
                    {
                        ShowHistory(1);
                    }
                    else if(keyboard.downArrowKey.wasPressedThisFrame)
                    {
                        ShowHistory(-1);
                    }
                }
            }
        }

        public bool IsEnabled => m_IsEnabled;

        public void SetEnabled(bool isEnabled)
        {
            // Acts only on a change of state, so repeated Show or Hide calls do no work.
            if(m_IsEnabled != isEnabled)
            {
                m_IsEnabled = isEnabled;

                Sync();

                if(m_IsEnabled)
                {
                    SelectInputField();
                }
            }
        }

        public void Show()
        {
            SetEnabled(true);
        }

        public void Hide()
        {
            SetEnabled(false);
        }

        public void Toggle()
        {
            SetEnabled(!m_IsEnabled);
        }

        public void Execute(string input)
        {
            // Blank submissions reach neither the console nor the history, but the field is still
            // cleared, refocused and scrolled.
            if(!string.IsNullOrWhiteSpace(input))
            {
                m_ConsoleManager.Ref?.Execute(input);

                AddHistory(input);
            }

            ClearInputField();
            SelectInputField();
            ScrollToEnd();
        }

        private void ClearInputField()
        {
            m_Input.Ref()?.SetTextWithoutNotify(string.Empty);
        }

        private void SelectInputField()
        {
            m_Input.Ref()?.Select();
            m_Input.Ref()?.ActivateInputField();
        }

        private void ScrollToEnd()
        {
            StartCoroutine(Co_ScrollToEnd());
        }

        private IEnumerator Co_ScrollToEnd()
        {
            // Waiting for the end of the frame lets the new output be laid out before scrolling; a
            // normalized position of zero is the bottom.
            yield return new WaitForEndOfFrame();

            if(m_OutputScroll != null)
            {
                Canvas.ForceUpdateCanvases();
                m_OutputScroll.verticalNormalizedPosition = 0f;
                Canvas.ForceUpdateCanvases();
                m_OutputScroll.verticalScrollbar.value = 0f;
            }
        }

        private void AddHistory(string history)
        {
            // Drops the oldest inputs so that at most twenty are kept, and resets browsing to the
            // newest.
            while(m_History.Count >= ms_MaxHistory)
            {
                m_History.Dequeue();
            }
            m_History.Enqueue(history);

            m_HistoryIndex = 0;
        }

        private void ShowHistory(int delta)
        {
            if(m_History.Count > 0 && m_Input != null)
            {
                // Up adds one and down subtracts one, clamped to 0..Count. With history a, b, c,
                // one up gives index 1 and element 2, which is c. Two more ups give a, and further
                // ups stay there. Going back down to 0 sets the text to null, which empties the
                // field.
                m_HistoryIndex = Mathf.Clamp(m_HistoryIndex + delta, 0, m_History.Count);
                m_Input.text = m_HistoryIndex > 0 ? m_History.ElementAtOrDefault(m_History.Count - m_HistoryIndex) : null;
                // Moves the caret to the end of the recalled text.
                m_Input.caretPosition = int.MaxValue;
            }
        }

        private void Sync()
        {
            m_Panel.SetActive(m_IsEnabled);

            // Passes false to the input service while the console is open and true while it is
            // closed.
            m_InputManager.Ref?.SetEnabled(!m_IsEnabled);
        }

        private void SyncOutput()
        {
            m_Output.Ref()?.SetText(m_ConsoleManager.Ref?.Output);
        }

        private void Toggle_Performed(InputAction.CallbackContext context)
        {
            Toggle();
        }

        private void ConsoleManager_OutputChanged()
        {
            m_IsOutputDirty = true;
        }

        private void Input_Submit(string text)
        {
            Execute(text);
        }
    }
}
