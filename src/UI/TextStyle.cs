/*
 * Describes text appearance as an editable asset: font asset, font style, colour and size, each
 * held in a SyncableItem that pairs a base value with an override and yields an effective value.
 * Accessors read the effective, base or override form of each item. The styling methods set or
 * clear overrides, either one item at a time or all items at once. Copying from another TextStyle
 * takes only the items that style marks as synced. Bulk methods raise Changed unconditionally,
 * while per-item methods raise it only when the item's call returns true.
 */
using System;
using TMPro;
using UnityEngine;

namespace Scaffold.UI
{
    /// <summary>
    /// A style that can be applied to text
    /// </summary>
    [CreateAssetMenuAttribute(menuName = "Scaffold/UI/Themes/Text Style")]
    public sealed class TextStyle : Scaffold.Designer.DesignerVariables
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
        /// Font asset.
        /// </summary>
        [SerializeField]
        private SyncableItem<TMP_FontAsset> m_Font = new SyncableItem<TMP_FontAsset>();

        /// <summary>
        /// Font style.
        /// </summary>
        [SerializeField]
        private SyncableItem<FontStyles> m_Style = new SyncableItem<FontStyles>(FontStyles.Normal);

        /// <summary>
        /// Colour of text
        /// </summary>
        [SerializeField]
        private SyncableItem<Color> m_Colour = new SyncableItem<Color>(Color.white);

        /// <summary>
        /// Size of text.
        /// </summary>
        [SerializeField]
        private SyncableItem<float> m_Size = new SyncableItem<float>(18);

        #endregion // Inspector

        #region Properties

        /// <summary>
        /// A null or empty category falls back to "UI".
        /// </summary>
        public override string Category
        {
            get { return string.IsNullOrEmpty(m_Category) ? "UI" : m_Category; }
        }

        public override string Title
        {
            // A null or empty title falls back to the inherited name.
            get { return string.IsNullOrEmpty(m_Title) ? name : m_Title; }
        }

        /// <summary>
        /// These four flags are checked by SetOverrides before an item is copied.
        /// GraphicStyle.SetOverrides reads IsColourSynced the same way.
        /// </summary>
        public bool IsFontSynced
        {
            get { return m_Font.IsSynced; }
        }

        public bool IsStyleSynced
        {
            get { return m_Style.IsSynced; }
        }

        public bool IsColourSynced
        {
            get { return m_Colour.IsSynced; }
        }

        public bool IsSizeSynced
        {
            get { return m_Size.IsSynced; }
        }

        #endregion // Properties

        #region Events

        /// <summary>
        /// Raised with this style as the argument so holders can reapply font, style, colour and
        /// size.
        /// </summary>
        public event Action<TextStyle> Changed;

        #endregion // Events

        #region Accessors

        /// <summary>
        /// The effective font.
        /// </summary>
        public TMP_FontAsset Font
        {
            // Consumers should apply the effective values; the Base and Override accessors below
            // expose the two halves separately.
            get { return m_Font.Value; }
        }

        /// <summary>
        /// The effective style.
        /// </summary>
        public FontStyles Style
        {
            get { return m_Style.Value; }
        }

        /// <summary>
        /// The effective colour
        /// </summary>
        public Color Colour
        {
            get { return m_Colour.Value; }
        }

        /// <summary>
        /// The effective size.
        /// </summary>
        public float Size
        {
            get { return m_Size.Value; }
        }

        /// <summary>
        /// Base version of the font.
        /// </summary>
        public TMP_FontAsset BaseFont
        {
            get { return m_Font.BaseValue; }
        }

        /// <summary>
        /// Base version of the style.
        /// </summary>
        public FontStyles BaseStyle
        {
            get { return m_Style.BaseValue; }
        }

        /// <summary>
        /// Base version of the colour.
        /// </summary>
        public Color BaseColour
        {
            get { return m_Colour.BaseValue; }
        }

        /// <summary>
        /// Base version of the size.
        /// </summary>
        public float BaseSize
        {
            get { return m_Size.BaseValue; }
        }

        /// <summary>
        /// Override version of the font.
        /// </summary>
        public TMP_FontAsset OverrideFont
        {
            // May be read even when no override is active; what it then holds depends on
            // SyncableItem.
            get { return m_Font.OverridenValue; }
        }

        /// <summary>
        /// Override version of the style.
        /// </summary>
        public FontStyles OverrideStyle
        {
            get { return m_Style.OverridenValue; }
        }

        /// <summary>
        /// Override version of the colour.
        /// </summary>
        public Color OverrideColour
        {
            get { return m_Colour.OverridenValue; }
        }

        /// <summary>
        /// Override version of the size.
        /// </summary>
        public float OverrideSize
        {
            get { return m_Size.OverridenValue; }
        }

        #endregion // Accesors

        #region Styling

        /// <summary>
        /// Copies each synced item of the source into this style's overrides. For example, a source
        /// with only colour and size synced sets those two overrides and leaves font and style
        /// untouched. Null returns false without raising Changed. Any other source raises Changed
        /// once and returns true, even if no item was synced.
        /// </summary>
        public bool SetOverrides(TextStyle style)
        {
            if (style == null)
            {
                return false;
            }

            if (style.IsFontSynced)
            {
                // Copies the source's effective font, which may itself be an override on the
                // source rather than its base.
                m_Font.SetOverride(style.Font);
            }

            if (style.IsStyleSynced)
            {
                m_Style.SetOverride(style.Style);
            }

            if (style.IsColourSynced)
            {
                m_Colour.SetOverride(style.Colour);
            }

            if (style.IsSizeSynced)
            {
                m_Size.SetOverride(style.Size);
            }

            // Raised once after all four items are handled rather than per item, so listeners
            // reapply the style a single time.
            Changed?.Invoke(this);

            return true;
        }

        /// <summary>
        /// Clears all four overrides and ignores each ClearOverride result.
        /// </summary>
        public void ClearOverrides()
        {
            m_Font.ClearOverride();
            m_Style.ClearOverride();
            m_Colour.ClearOverride();
            m_Size.ClearOverride();

            // Raised unconditionally, even when no item had an override to clear.
            Changed?.Invoke(this);
        }

        /// <summary>
        /// Each per-item setter and clearer follows one pattern: the event fires only when the
        /// SyncableItem call returns true.
        /// </summary>
        public void SetOverrideFont(TMP_FontAsset font)
        {
            if (m_Font.SetOverride(font))
            {
                Changed?.Invoke(this);
            }
        }

        public void ClearOverrideFont()
        {
            if (m_Font.ClearOverride())
            {
                Changed?.Invoke(this);
            }
        }

        /// <summary>
        /// Overrides only the FontStyles value; font, colour and size overrides are left as they
        /// are.
        /// </summary>
        public void SetOverrideStyle(FontStyles style)
        {
            if (m_Style.SetOverride(style))
            {
                Changed?.Invoke(this);
            }
        }
        
        public void ClearOverrideStyle()
        {
            if (m_Style.ClearOverride())
            {
                Changed?.Invoke(this);
            }
        }

        /// <summary>
        /// Same pattern for colour; a false return from SetOverride raises nothing.
        /// </summary>
        public void SetOverrideColour(Color colour)
        {
            if (m_Colour.SetOverride(colour))
            {
                Changed?.Invoke(this);
            }
        }

        public void ClearOverrideColour()
        {
            if (m_Colour.ClearOverride())
            {
                Changed?.Invoke(this);
            }
        }

        /// <summary>
        /// Size is taken as given, with no range check in this method.
        /// </summary>
        public void SetOverrideSize(float size)
        {
            if (m_Size.SetOverride(size))
            {
                Changed?.Invoke(this);
            }
        }

        /// <summary>
        /// Last per-item clearer; like the others, it stays silent when ClearOverride returns
        /// false.
        /// </summary>
        public void ClearOverrideSize()
        {
            if (m_Size.ClearOverride())
            {
                Changed?.Invoke(this);
            }
        }

        #endregion // Styling
    }
} // namespace Scaffold.UI
