// Stand-in for TextMeshPro, not the package: TMPro.TMP_InputField (single line).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Takes typed text while focused: after ActivateInputField, until another object is selected
    /// or it is disabled. Enter pressed while focused sends the text to onSubmit.
    /// </summary>
    public class TMP_InputField : Selectable, IDeselectHandler
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private SubmitEvent m_OnSubmit = new SubmitEvent();
        private int m_CaretPosition;
        private bool m_AllowInput;

        public string text
        {
            get => m_Text;
            set => SetTextWithoutNotify(value);
        }

        public SubmitEvent onSubmit => m_OnSubmit;

        public bool isFocused => m_AllowInput;

        /// <summary>
        /// Clamped to the text, so int.MaxValue puts the caret at the end.
        /// </summary>
        public int caretPosition
        {
            get => m_CaretPosition;
            set => m_CaretPosition = Math.Clamp(value, 0, m_Text.Length);
        }

        public void SetTextWithoutNotify(string input)
        {
            m_Text = input ?? string.Empty;
            m_CaretPosition = Math.Min(m_CaretPosition, m_Text.Length);
        }

        /// <summary>
        /// Selects this field in the current event system and focuses it with the caret at the
        /// end; ignored while inactive or without an event system.
        /// </summary>
        public void ActivateInputField()
        {
            EventSystem system = EventSystem.current;
            if (m_AllowInput || !isActiveAndEnabled || system == null)
            {
                return;
            }
            system.SetSelectedGameObject(gameObject);
            m_AllowInput = system.currentSelectedGameObject == gameObject;
            m_CaretPosition = m_Text.Length;
        }

        public void DeactivateInputField()
        {
            m_AllowInput = false;
        }

        public void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
        }

        /// <summary>
        /// Inserts typed text at the caret and moves the caret past it.
        /// </summary>
        internal void Type(string input)
        {
            m_Text = m_Text.Insert(m_CaretPosition, input);
            m_CaretPosition += input.Length;
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
        }

        private void Update()
        {
            Keyboard keyboard = Keyboard.current;
            if (m_AllowInput && keyboard != null && keyboard.enterKey.wasPressedThisFrame)
            {
                m_OnSubmit.Invoke(m_Text);
            }
        }
    }
}
