/*
 * Plays sound effects when a UISlider's value changes, but only for changes not made while
 * dragging. Each such change plays the general value-changed sound and, depending on direction,
 * the increased or decreased sound as well. The handler is added on activation to the assigned or
 * nearest parent slider and removed on deactivation.
 */
using Scaffold.Audio;
using UnityEngine;

namespace Scaffold.UI
{
    /// <summary>
    /// Plays audio bound to <see cref="UISlider"/> events.
    /// </summary>
    public class UISliderAudio : LifecycleBehaviour
    {
        /************************************************************************************************************************/

        [SerializeField]
        private UISlider m_UISlider;
        [SerializeField]
        private SoundEffect m_ValueChangedSfx;
        [SerializeField]
        private SoundEffect m_IncreasedSfx;
        [SerializeField]
        private SoundEffect m_DecreasedSfx;

        /************************************************************************************************************************/

        protected override void OnActivated()
        {
            base.OnActivated();
            if (m_UISlider == null)
                m_UISlider = GetComponentInParent<UISlider>();
            if (m_UISlider != null)
            {
                m_UISlider.ValueChanged += UISlider_ValueChanged;
            }
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            if (m_UISlider != null)
            {
                m_UISlider.ValueChanged -= UISlider_ValueChanged;
            }
        }

        /************************************************************************************************************************/

        private void PlaySfx(SoundEffect sfx)
        {
            sfx.Ref()?.Play();
        }

        /************************************************************************************************************************/

        private void UISlider_ValueChanged(UISlider slider, float value, float oldValue, bool isDragging)
        {
            // Changes reported during a drag are silent, so dragging does not play a sound for
            // every reported change.
            if (!isDragging)
            {
                PlaySfx(m_ValueChangedSfx);
                // Example: 0.4 to 0.5 plays m_ValueChangedSfx and then m_IncreasedSfx; 0.5 to 0.4
                // plays it and then m_DecreasedSfx. Equal old and new values play only
                // m_ValueChangedSfx.
                if (value > oldValue)
                    PlaySfx(m_IncreasedSfx);
                else if (value < oldValue)
                    PlaySfx(m_DecreasedSfx);
            }
        }

        /************************************************************************************************************************/
    }
}
