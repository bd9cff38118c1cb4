/*
 * Plays sound effects for a UIStepper through three C# events: any value change, an increment and
 * a decrement, each with its own SoundEffect. The stepper is the assigned one or the nearest
 * UIStepper on this object or a parent, found on activation. All three handlers are added then and
 * removed on deactivation, and each plays its sound through PlaySfx, which skips it when Ref()
 * yields null.
 */
using Scaffold.Audio;
using UnityEngine;

namespace Scaffold.UI
{
    /// <summary>
    /// Plays audio bound to <see cref="UIStepper"/> events.
    /// </summary>
    public class UIStepperAudio : LifecycleBehaviour
    {
        /************************************************************************************************************************/

        [SerializeField]
        private UIStepper m_UIStepper;
        [SerializeField]
        private SoundEffect m_ValueChangedSfx;
        [SerializeField]
        private SoundEffect m_IncrementedSfx;
        [SerializeField]
        private SoundEffect m_DecrementedSfx;

        /************************************************************************************************************************/

        protected override void OnActivated()
        {
            base.OnActivated();
            if (m_UIStepper == null)
                m_UIStepper = GetComponentInParent<UIStepper>();
            if (m_UIStepper != null)
            {
                // ValueChanged and the increment/decrement events are separate subscriptions, so a
                // step reported by both plays both sounds. Leave one field empty to hear only the
                // other.
                m_UIStepper.ValueChanged += UIStepper_ValueChanged;
                m_UIStepper.ValueIncremented += UIStepper_ValueIncremented;
                m_UIStepper.ValueDecremented += UIStepper_ValueDecremented;
            }
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            if (m_UIStepper != null)
            {
                m_UIStepper.ValueChanged -= UIStepper_ValueChanged;
                m_UIStepper.ValueIncremented -= UIStepper_ValueIncremented;
                m_UIStepper.ValueDecremented -= UIStepper_ValueDecremented;
            }
        }

        /************************************************************************************************************************/

        private void PlaySfx(SoundEffect sfx)
        {
            sfx.Ref()?.Play();
        }

        /************************************************************************************************************************/

        private void UIStepper_ValueChanged(UIStepper stepper, int value, int oldValue)
        {
            // The new and old values are ignored here; direction comes only from the dedicated
            // increment and decrement events.
            PlaySfx(m_ValueChangedSfx);
        }

        private void UIStepper_ValueDecremented(UIStepper stepper)
        {
            PlaySfx(m_DecrementedSfx);
        }
        
        private void UIStepper_ValueIncremented(UIStepper stepper)
        {
            PlaySfx(m_IncrementedSfx);
        }
        /************************************************************************************************************************/
    }
}
