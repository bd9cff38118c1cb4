/*
 * Copies one shade of a colour style onto a UI graphic when the component is enabled and whenever
 * the designer reports that the same style changed. With alpha application off, the graphic keeps
 * its current transparency.
 */
using Scaffold.Designer;
using UnityEngine;
using UnityEngine.UI;

namespace Scaffold.UI
{
    internal sealed class ColourStyleApplier : MonoBehaviour, IDesignerVariablesListener
    {
        [SerializeField] private ColourStyle m_Style;
        [SerializeField] private ColourStyle.Variants m_Variant;
        [SerializeField] private bool m_ApplyAlpha = true;
        [SerializeField] private Graphic m_Graphic; // optional magic application

        private void OnEnable()
        {
            Apply();
        }

        public void DesignerVariablesChanged(DesignerVariables settings)
        {
            // The reference comparison filters out notifications for other variable assets, so
            // only edits to the assigned style repaint this graphic.
            if (m_Style == settings) {
                Apply();
            }
        }

        private void Apply()
        {
            if (m_Style == null) {
                return;
            }

            var graphic = m_Graphic;

            if (graphic == null) {
                return;
            }

            var current = graphic.color;

            var colour = m_Style.Get(m_Variant);
            
            if (!m_ApplyAlpha) {
                colour.a = current.a;
            }

            graphic.color = colour;
        }
    }
}
