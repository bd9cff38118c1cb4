/*
 * Copies a TextStyle's font, style, colour and size onto a TMP_Text, touching only the properties
 * the style marks as synced; the rest keep whatever the text already has. The copy happens once at
 * Start, again on each Changed event from the style, and when a designer-variables notification
 * passes this same style object.
 */
using Scaffold.Designer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Scaffold.UI
{
    public sealed class TextStyleApplier : MonoBehaviour, IDesignerVariablesListener
    {
        [SerializeField]
        private TextStyle m_Style;

        [SerializeField]
        private TMP_Text m_Text;

        private void Start()
        {
            Apply();

            if (m_Style != null) m_Style.Changed += StyleChanged;
        }

        private void OnDestroy()
        {
            // Unsubscribing stops the style from calling back into a destroyed component.
            if (m_Style != null) m_Style.Changed -= StyleChanged;
        }

        public void DesignerVariablesChanged(DesignerVariables settings)
        {
            if (m_Style == settings) Apply();
        }

        private void StyleChanged(TextStyle style) => Apply();

        private void Apply()
        {
            if (m_Style == null) return;
            if (m_Text == null) return;

            if (m_Style.IsFontSynced) m_Text.font = m_Style.Font;
            if (m_Style.IsStyleSynced) m_Text.fontStyle = m_Style.Style;
            if (m_Style.IsColourSynced) m_Text.color = m_Style.Colour;
            if (m_Style.IsSizeSynced) m_Text.fontSize = m_Style.Size;
        }
    }
}
