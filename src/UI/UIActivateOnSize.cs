/*
 * Shows one set of GameObjects and hides another depending on whether this element's RectTransform
 * width or height is above a threshold. Sync runs forced on activation and unforced in every
 * LateUpdate, measuring through GetSize. Only when the larger/smaller state flips, or when forced,
 * does it record the new size and state and toggle both arrays through SetActive. m_Size and
 * m_IsLarger carry the last applied measurement and state between frames.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scaffold.UI
{
    /// <summary>
    /// Activates GameObjects depending on the size of this UI element
    /// </summary>
    internal sealed class UIActivateOnSize : LifecycleBehaviour
    {
        /************************************************************************************************************************/

        [SerializeField]
        private Axes m_Axis;
        /// <summary>
        /// Compared with a strict greater-than, so a size exactly equal to the threshold counts as
        /// smaller.
        /// </summary>
        [SerializeField]
        private float m_Threshold;
        [SerializeField]
        private GameObject[] m_ActiveWhenSmaller;
        [SerializeField]
        private GameObject[] m_ActiveWhenLarger;

        /************************************************************************************************************************/
        private float m_Size;
        /// <summary>
        /// Last applied state. Only a change of it, or a forced sync, toggles the objects, so the
        /// arrays are not re-set every frame.
        /// </summary>
        private bool m_IsLarger;

        /************************************************************************************************************************/

        protected override void OnActivated()
        {
            base.OnActivated();
            // Forced so the objects are set on activation even when the state matches the one
            // stored from an earlier activation.
            Sync(true);
        }

        /************************************************************************************************************************/

        private void LateUpdate()
        {
            Sync(false);
        }

        /************************************************************************************************************************/

        private void Sync(bool force)
        {
            // With no axis chosen, nothing is measured or toggled and the objects stay as
            // authored.
            if (m_Axis == Axes.None)
                return;

            var size = GetSize();
            // A size different from the last recorded one may come from stale layout, so canvases
            // are rebuilt and the rect is measured again before deciding. m_Size itself is updated
            // only on a forced sync or a state flip.
            if (!Mathf.Approximately(size, m_Size))
            {
                Canvas.ForceUpdateCanvases();
                size = GetSize();
            }

            // Example: threshold 300 and width 320 give isLarger true, so the smaller objects are
            // hidden and the larger ones shown; width 300 gives false and the reverse.
            var isLarger = size > m_Threshold;
            if (force || isLarger != m_IsLarger)
            {
                m_Size = size;
                m_IsLarger = isLarger;

                // In both branches the objects being turned off are deactivated before the others
                // are activated.
                if (size > m_Threshold)
                {
                    SetActive(m_ActiveWhenSmaller, false);
                    SetActive(m_ActiveWhenLarger, true);
                }
                else
                {
                    SetActive(m_ActiveWhenLarger, false);
                    SetActive(m_ActiveWhenSmaller, true);
                }
            }
        }

        /************************************************************************************************************************/

        private float GetSize()
        {
            return m_Axis switch
            {
                Axes.Horizontal => this.GetRT().rect.width,
                Axes.Vertical => this.GetRT().rect.height,
                _ => 0,
            };
        }

        /************************************************************************************************************************/

        private void SetActive(IEnumerable<GameObject> gos, bool isActive)
        {
            // A null array is skipped. Each element goes through Ref() and the null-conditional,
            // so SetActive is skipped wherever Ref() yields null.
            if (gos is null)
                return;

            foreach (var go in gos)
                go.Ref()?.SetActive(isActive);
        }

        /************************************************************************************************************************/

        private enum Axes
        {
            None,
            Horizontal,
            Vertical,
        }
    }
}
