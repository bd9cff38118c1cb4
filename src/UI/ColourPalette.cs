/*
 * Holds an ordered array of colour styles as an asset and looks them up by index. An index outside
 * the array, negative or too large, gives null from Get and a fully transparent colour from
 * GetColour instead of throwing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scaffold.UI
{
    [CreateAssetMenu(menuName = "Scaffold/UI/Themes/Colour Palette")]
    public class ColourPalette : ScriptableObject
    {
        [SerializeField] private ColourStyle[] m_Colours;

        // PROPERTIES //////////////////////////////

        public int Count => m_Colours.Length;

        public IEnumerable<ColourStyle> All => m_Colours;

        // INTERFACE ///////////////////////////////

        public ColourStyle Get(int index)
        {
            return m_Colours.ElementAtOrDefault(index);
        }

        public Color GetColour(int index, ColourStyle.Variants variant = ColourStyle.Variants.Normal)
        {
            // A null entry in the array also falls through to Color.clear.
            return m_Colours.ElementAtOrDefault(index)?.Get(variant) ?? Color.clear;
        }
    }
}
