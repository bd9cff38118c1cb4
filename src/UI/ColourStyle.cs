/*
 * Stores one colour and six shade variants as an asset that joins the designer-variables system
 * through the Category and Title overrides. Get maps a Variants value to the matching stored
 * colour, and that is how palettes and appliers read a shade.
 */
using Scaffold.Designer;
using UnityEngine;

namespace Scaffold.UI
{
    [CreateAssetMenu(menuName = "Scaffold/UI/Themes/Colour Style")]
    public class ColourStyle : DesignerVariables
    {
        /// <summary>
        /// Unity stores these members as integers in serialized fields such as the applier's chosen
        /// variant, so reordering them would remap existing selections.
        /// </summary>
        public enum Variants { Normal, Dark, Darker, Darkest, Light, Lighter, Lightest }
        [SerializeField] private string m_Category;
        [SerializeField] private string m_Title;
        [SerializeField] private Color m_Normal;
        [SerializeField] private bool  m_HasShades;
        [SerializeField] private Color m_Dark;
        [SerializeField] private Color m_Darker;
        [SerializeField] private Color m_Darkest;
        [SerializeField] private Color m_Light;
        [SerializeField] private Color m_Lighter;
        [SerializeField] private Color m_Lightest;

        // PROPERTIES ////////////////////////

        public override string Category => string.IsNullOrEmpty(m_Category) ? "UI" : m_Category;

        /// <summary>
        /// An empty or missing title falls back to the asset's own name, just as an empty category
        /// falls back to UI.
        /// </summary>
        public override string Title => string.IsNullOrEmpty(m_Title) ? name : m_Title;

        public  Color          Normal                   => m_Normal;
        public  Color          Dark                     => m_Dark;
        public  Color          Darker                   => m_Darker;
        public  Color          Darkest                  => m_Darkest;
        public  Color          Light                    => m_Light;
        public  Color          Lighter                  => m_Lighter;
        public  Color          Lightest                 => m_Lightest;

        public Color Get(Variants variant)
        {
            // The discard arm covers integers cast to Variants that match no member and returns
            // the normal colour for them.
            return variant switch {
                Variants.Normal  => m_Normal,
                Variants.Dark    => m_Dark,
                Variants.Darker  => m_Darker,
                Variants.Darkest => m_Darkest,
                Variants.Light   => m_Light,
                Variants.Lighter => m_Lighter,
                Variants.Lightest => m_Lightest,
                _                => m_Normal
            };
        }
    }
}
