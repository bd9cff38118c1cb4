/*
 * Pushes the four corner colours of a gradient style onto a gradient effect at Start, whenever the
 * designer reports that the style changed, and each time the style or target is reassigned through
 * the properties or setter methods. Applying does nothing until both references are set, so they
 * can be assigned in either order.
 */
using Scaffold.Designer;
using UnityEngine;

namespace Scaffold.UI
{
    public sealed class GradientStyleApplier : MonoBehaviour, IDesignerVariablesListener
    {
        [SerializeField] private GradientStyle m_Style;
        /// <summary>
        /// Data saved under the field name m_Effect still loads into this field.
        /// </summary>
        [SerializeField, UnityEngine.Serialization.FormerlySerializedAs("m_Effect")]
        private UIGradientEffect m_Target;   // optional magic application

        private void Start()
        {
            Apply();
        }

        public void DesignerVariablesChanged(DesignerVariables settings)
        {
            if (m_Style == settings) {
                Apply();
            }
        }

        // SETUP & UTILITIES ///////////////////

        public GradientStyle Style {
            get => m_Style;

            set {
                m_Style = value;
                Apply();
            }
        }

        public UIGradientEffect Target {
            get => m_Target;

            set {
                m_Target = value;
                Apply();
            }
        }

        public void SetStyle(GradientStyle style)
        {
            Style = style;
        }

        public void SetTarget(UIGradientEffect target)
        {
            Target = target;
        }

        // SUPPORTING METHODS /////////////////

        private void Apply()
        {
            // If either reference is missing this is a no-op, and the next assignment or change
            // notification tries again.
            if (m_Style == null) {
                return;
            }

            var target = m_Target;
            if (target == null) {
                return;
            }

            target.TopLeft     = m_Style.TopLeft;
            target.TopRight    = m_Style.TopRight;
            target.BottomLeft  = m_Style.BottomLeft;
            target.BottomRight = m_Style.BottomRight;
        }
    }
}
