/*
 * Holds a single colour for graphic elements as an editable asset, kept in a SyncableItem that
 * pairs a base value with an override value and yields an effective value. Callers read the
 * effective, base or override colour through the accessors. They change the override either
 * directly or by copying the colour from a TextStyle. The Changed event tells holders of this
 * style when to reapply it.
 */
using System;
using TMPro;
using UnityEngine;

namespace Scaffold.UI
{
    /// <summary>
    /// A style that can be applied to graphic elements
    /// </summary>
    [CreateAssetMenu(menuName = "Scaffold/UI/Themes/Graphic Style")]
    public sealed class GraphicStyle : Scaffold.Designer.DesignerVariables
    {
        #region Inspector

        /// <summary>
        /// Category of this 
        /// </summary>
        [SerializeField]
        private string m_Category;

        /// <summary>
        /// Title of this style
        /// </summary>
        [SerializeField]
        private string m_Title;

        /// <summary>
        /// Colour of graphic
        /// </summary>
        [SerializeField]
        private SyncableItem<Color> m_Colour = new SyncableItem<Color>(Color.white);

        #endregion // Inspector

        #region Properties

        /// <summary>
        /// A null or empty category falls back to "UI", so an asset left blank still lands in a
        /// group.
        /// </summary>
        public override string Category
        {
            get { return string.IsNullOrEmpty(m_Category) ? "UI" : m_Category; }
        }

        public override string Title
        {
            // A null or empty title falls back to the inherited name; an asset named ButtonTint
            // with no title reports ButtonTint.
            get { return string.IsNullOrEmpty(m_Title) ? name : m_Title; }
        }

        public bool IsColourSynced
        {
            get { return m_Colour.IsSynced; }
        }

        #endregion // Properties

        #region Events

        /// <summary>
        /// Raised with this style as the argument after override state is modified.
        /// </summary>
        public event Action<GraphicStyle> Changed;

        #endregion // Events

        #region Accessors

        /// <summary>
        /// The effective colour
        /// </summary>
        public Color Colour
        {
            get { return m_Colour.Value; }
        }

        /// <summary>
        /// Base version of the colour.
        /// </summary>
        public Color BaseColour
        {
            get { return m_Colour.BaseValue; }
        }

        /// <summary>
        /// Override version of the colour.
        /// </summary>
        public Color OverrideColour
        {
            get { return m_Colour.OverridenValue; }
        }

        #endregion // Accessors

        #region Styling

        /// <summary>
        /// Copies only the colour from the given TextStyle, and only when that style reports its
        /// colour as synced. An unsynced colour leaves the current override as it was. Null returns
        /// false without raising Changed. Any other style raises Changed and returns true, even
        /// when nothing was copied.
        /// </summary>
        public bool SetOverrides(TextStyle style)
        {
            if (style == null)
            {
                return false;
            }

            if (style.IsColourSynced)
            {
                m_Colour.SetOverride(style.Colour);
            }

            Changed?.Invoke(this);

            return true;
        }

        /// <summary>
        /// Raises Changed every time, whatever ClearOverride returns, unlike ClearOverrideColour.
        /// </summary>
        public void ClearOverrides()
        {
            m_Colour.ClearOverride();

            Changed?.Invoke(this);
        }

        /// <summary>
        /// Changed fires only when SetOverride returns true, so a call for which it returns false
        /// stays silent.
        /// </summary>
        public void SetOverrideColour(Color colour)
        {
            if (m_Colour.SetOverride(colour))
            {
                Changed?.Invoke(this);
            }
        }

        /// <summary>
        /// Same gating as SetOverrideColour: no event unless ClearOverride returns true.
        /// </summary>
        public void ClearOverrideColour()
        {
            if (m_Colour.ClearOverride())
            {
                Changed?.Invoke(this);
            }
        }

        #endregion // Styling
    }
} // namespace Scaffold.UI
