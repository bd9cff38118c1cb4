/*
 * Stores four corner colours for a UI gradient as an asset exposed to the designer-variables
 * system under a category and title. The gradient applier copies these corners onto its effect
 * target.
 */
using Scaffold.Designer;
using UnityEngine;
using UnityEngine.UI;

namespace Scaffold.UI
{
    [CreateAssetMenu(menuName = "Scaffold/UI/Themes/Gradient Style")]
    public class GradientStyle : DesignerVariables
    {
        [SerializeField] private string m_Category;
        [SerializeField] private string m_Title;
        [SerializeField] private Color  m_TopLeft;
        [SerializeField] private Color  m_TopRight;
        [SerializeField] private Color  m_BottomLeft;
        [SerializeField] private Color  m_BottomRight;

        // PROPERTIES ////////////////////////

        public override string Category => string.IsNullOrEmpty(m_Category) ? "UI" : m_Category;

        /// <summary>
        /// Falls back to the asset name when no title is set, just as the category falls back to
        /// UI.
        /// </summary>
        public override string Title => string.IsNullOrEmpty(m_Title) ? name : m_Title;

        public  Color          TopLeft     => m_TopLeft;
        public  Color          TopRight    => m_TopRight;
        public  Color          BottomLeft  => m_BottomLeft;
        public  Color          BottomRight => m_BottomRight;
    }
}
