/*
 * Keeps an index that left and right navigation moves by one. OnMove accepts only those two
 * directions, and only while InteractableHelper reports the object interactable. Step decides
 * whether to stop or wrap at the ends, and SetValue clamps, stores and reports the change.
 * Listeners get ValueChanged first, then ValueIncremented or ValueDecremented.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Scaffold.UI
{
    /// <summary>
    /// Steps an integer value in 0..MaxValue-1 with left and right moves while interactable,
    /// wrapping at the ends when CanWrap is set.
    /// </summary>
    [RequireComponent(typeof(UIComponent))]
    public class UIStepper : MonoBehaviour, IMoveHandler
    {
        public delegate void ValueChangedDelegate(UIStepper stepper, int newValue, int oldValue);

        public delegate void SteppedDelegate(UIStepper stepper);

        public event ValueChangedDelegate ValueChanged;

        public event SteppedDelegate ValueIncremented;

        public event SteppedDelegate ValueDecremented;

        [SerializeField]
        private int m_Value;

        [SerializeField]
        private int m_MaxValue = 2;

        [SerializeField]
        private bool m_CanWrap;

        private UIComponent m_UIComponent;

        protected void Awake() => m_UIComponent = GetComponent<UIComponent>();

        public UIComponent UIComponent => m_UIComponent;

        public int Value => m_Value;

        /// <summary>
        /// The number of values.
        /// </summary>
        public int MaxValue
        {
            get => m_MaxValue;
            // Changing the range does not re-clamp the current value; the value stays as it is
            // until the next SetValue or step.
            set => m_MaxValue = value;
        }

        public bool CanWrap
        {
            get => m_CanWrap;
            set => m_CanWrap = value;
        }

        /// <summary>
        /// Clamps the value into range; a change is reported only when notify is set.
        /// </summary>
        public void SetValue(int value, bool notify = true)
        {
            int oldValue = m_Value;
            m_Value = Mathf.Clamp(value, 0, m_MaxValue - 1);
            // With notify false, no event is raised. A value that ends up unchanged, including one
            // clamped back to the old value, never raises ValueChanged.
            if (notify && m_Value != oldValue)
                ValueChanged?.Invoke(this, m_Value, oldValue);
        }

        void IMoveHandler.OnMove(AxisEventData eventData)
        {
            if ((eventData.moveDir == MoveDirection.Left || eventData.moveDir == MoveDirection.Right) && InteractableHelper.IsInteractable(gameObject))
            {
                Step(eventData.moveDir == MoveDirection.Right ? 1 : -1);
                // Marks the move as handled; up and down moves are not used here.
                eventData.Use();
            }
        }

        private void Step(int delta)
        {
            int value = m_Value + delta;
            if (value < 0 || value >= m_MaxValue)
            {
                if (!m_CanWrap)
                    return;
                // Adding m_MaxValue before % keeps C#'s remainder from going negative: with
                // MaxValue 3, stepping left from 0 gives (-1 + 3) % 3 = 2.
                value = (value + m_MaxValue) % m_MaxValue;
            }
            SetValue(value);
            // This event fires for every accepted step even when the value stays the same, as with
            // MaxValue 1 and CanWrap, where 0 wraps back to 0.
            if (delta > 0)
                ValueIncremented?.Invoke(this);
            else
                ValueDecremented?.Invoke(this);
        }
    }
}
