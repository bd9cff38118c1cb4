using System;
using UnityEngine;
using UnityEngine.Events;

namespace Scaffold.UI
{
    /// <summary>
    /// Whether a widget can be interacted with; a parent's UIDisableable or CanvasGroup that is not
    /// interactable makes it non-interactable in the hierarchy. Not interactable, it applies a
    /// "Disabled" animation state.
    /// </summary>
    public class UIDisableable : MonoBehaviour
    {
        [Serializable]
        public class IsInteractableChangedEvent : UnityEvent<UIDisableable, bool>
        {
        }

        [SerializeField]
        private bool m_IsInteractable = true;

        [SerializeField]
        private IsInteractableChangedEvent m_IsInteractableChanged = new IsInteractableChangedEvent();

        [SerializeField]
        private string m_DisabledAnimID = "Disabled";

        private UIAnimations m_Animations;

        protected void Awake() => m_Animations = GetComponent<UIAnimations>();

        protected void OnEnable() => SyncDisabledAnim(true);

        /// <summary>
        /// Raised with the new value when IsInteractable changes.
        /// </summary>
        public IsInteractableChangedEvent IsInteractableChanged => m_IsInteractableChanged;

        public bool IsInteractable
        {
            get => m_IsInteractable;
            set => SetInteractable(value);
        }

        /// <summary>
        /// This and every UIDisableable and CanvasGroup on it and its parents are interactable.
        /// </summary>
        public bool IsInteractableInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    if (t.TryGetComponent(out UIDisableable disableable) && !disableable.m_IsInteractable
                        || t.TryGetComponent(out CanvasGroup group) && !group.interactable)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetInteractable(bool isInteractable)
        {
            if (m_IsInteractable != isInteractable)
            {
                m_IsInteractable = isInteractable;
                SyncDisabledAnim();
                m_IsInteractableChanged.Invoke(this, isInteractable);
            }
        }

        private void SyncDisabledAnim(bool immediate = false) => m_Animations.Ref()?.SetState(m_DisabledAnimID, !m_IsInteractable, immediate);
    }
}
