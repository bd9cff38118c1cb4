/*
 * Plays sound effects for a UIDropdown: one for opening, one for closing and one for any value
 * change. The dropdown comes from the field or, if unset, is found on this object or a parent when
 * activated. Both C# event handlers are added on activation and removed on deactivation, and both
 * route their choice through PlaySfx, which skips a sound whenever Ref() yields null.
 */
using Scaffold.Audio;
using UnityEngine;

namespace Scaffold.UI
{
    /// <summary>
    /// Plays audio bound to <see cref="UIDropdown"/> events.
    /// </summary>
    public class UIDropdownAudio : LifecycleBehaviour
    {
        /************************************************************************************************************************/

        [SerializeField]
        private UIDropdown m_UIDropdown;
        [SerializeField]
        private SoundEffect m_OpenedSfx;
        [SerializeField]
        private SoundEffect m_ClosedSfx;
        [SerializeField]
        private SoundEffect m_ValueChangedSfx;

        /************************************************************************************************************************/

        protected override void OnActivated()
        {
            base.OnActivated();
            // Resolved on activation and kept in the field, so a later activation reuses the same
            // dropdown.
            if (m_UIDropdown == null)
                m_UIDropdown = GetComponentInParent<UIDropdown>();
            if (m_UIDropdown != null)
            {
                m_UIDropdown.IsOpenChanged += UIDropdown_IsOpenChanged;
                m_UIDropdown.ValueChanged += UIDropdown_ValueChanged;
            }
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            if (m_UIDropdown != null)
            {
                m_UIDropdown.IsOpenChanged -= UIDropdown_IsOpenChanged;
                m_UIDropdown.ValueChanged -= UIDropdown_ValueChanged;
            }
        }

        /************************************************************************************************************************/

        private void PlaySfx(SoundEffect sfx)
        {
            sfx.Ref()?.Play();
        }

        /************************************************************************************************************************/

        private void UIDropdown_IsOpenChanged(UIDropdown dropdown, bool isOpen)
        {
            // A single event carries both directions: isOpen true plays the opened sound and false
            // plays the closed one.
            if (isOpen)
                PlaySfx(m_OpenedSfx);
            else
                PlaySfx(m_ClosedSfx);
        }

        private void UIDropdown_ValueChanged(UIDropdown dropdown, int value)
        {
            // The new value is ignored, so every change plays the same sound.
            PlaySfx(m_ValueChangedSfx);
        }

        /************************************************************************************************************************/
    }
}
