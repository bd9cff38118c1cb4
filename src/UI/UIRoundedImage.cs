/*
 * Builds a rounded-rectangle Image mesh from up to three full-rect quads: shadow, fill and border.
 * Each quad carries the rect size, the clamped corner radii and per-layer parameters in extra
 * vertex channels for its material to use. OnPopulateMesh computes positions, radii and UVs once,
 * then passes a running vertex index through the three generators in order. Each generator adds
 * four vertices and two triangles only when its layer is visible. The colour, width, radius,
 * shadow and fill-style setters mark the vertices dirty only when the value actually changes,
 * which leads to a new OnPopulateMesh. GetColour and SetColour expose the tint, fill, border and
 * shadow colours by index 0 to 3.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scaffold.UI
{
    /// <summary>
    /// <para>An advanced UI Image that can be styled with rounded corners, borders, shadow and additional colours.</para>
    /// <para>Supports colour transitions, sprites and individual corner radii.</para>
    /// </summary>
    [ExecuteInEditMode]
    public class UIRoundedImage : Image, IUIColourable
    {
        #region Inspector Fields
        /// <summary>
        /// Requested radii in rect units. OnPopulateMesh clamps each one to between 0 and half the
        /// shorter side, so a stored value can exceed what is drawn. For a 100x40 rect the limit is
        /// min(50,20)=20, so a radius of 30 is drawn as 20.
        /// </summary>
        [SerializeField]
        private float m_RadiusTL = 10.0f;
        [SerializeField]
        private float m_RadiusTR = 10.0f;
        [SerializeField]
        private float m_RadiusBR = 10.0f;
        [SerializeField]
        private float m_RadiusBL = 10.0f;
        [SerializeField]
        private Color m_FillColour = new Color(1f, 1f, 1f, 1f);
        [SerializeField]
        private bool m_EnableBorder = true;
        [SerializeField]
        private Color m_BorderColour = new Color(0f, 0f, 0f, 1f);
        /// <summary>
        /// Only takes effect while m_EnableBorder is true. Otherwise a width of 0 is passed to
        /// every layer.
        /// </summary>
        [SerializeField]
        private float m_BorderWidth = 3.0f;
        [SerializeField]
        private bool m_EnableShadow = false;
        [SerializeField]
        private Color m_ShadowColour = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField]
        private float m_ShadowBlur = 10.0f;
        /// <summary>
        /// Added to all four shadow corners, which moves the whole shadow quad without resizing it.
        /// </summary>
        [SerializeField]
        private Vector2 m_ShadowOffset = new Vector2(5, -5);
        /// <summary>
        /// Used only when m_ManualShadowScale is true. Otherwise the shadow grows by half of
        /// m_ShadowBlur on each side.
        /// </summary>
        [SerializeField]
        private float m_ShadowScale = 10.0f;
        [SerializeField]
        private bool m_ManualShadowScale = false;
        /// <summary>
        /// Selects which edge GetVertexPositions and GetUVValues move inward by the base Image
        /// fillAmount. None ignores fillAmount.
        /// </summary>
        [SerializeField]
        private FillStyles m_FillStyle = FillStyles.None;
        #endregion

        #region Overrides
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            // Starting from an empty mesh lets the running vertex index begin at 0 and stay equal
            // to the vertex count in vh.
            vh.Clear();

            // Create main outer quad
            Rect actualRect = GetPixelAdjustedRect();
            // Gives the quad bounds as (xMin, yMin, xMax, yMax), already cropped by the fill
            // style. All three layers share these bounds, and the shadow then grows and shifts
            // from them.
            Vector4 vertexPositions = GetVertexPositions(actualRect);

            // Get complementary radius value
            float maxRadius = Mathf.Min(actualRect.width / 2.0f, actualRect.height / 2.0f);

            // Get corner radii
            Vector4 radii = new Vector4(
                Mathf.Clamp(m_RadiusTL, 0f, maxRadius),
                Mathf.Clamp(m_RadiusTR, 0f, maxRadius),
                Mathf.Clamp(m_RadiusBR, 0f, maxRadius),
                Mathf.Clamp(m_RadiusBL, 0f, maxRadius));

            // Get border width
            float borderWidth = m_EnableBorder ? m_BorderWidth : 0f;

            // Create uv values to apply to sprites
            Vector4 uvValues = GetUVValues(actualRect);

            // The four UV corners are bottom-left, top-left, top-right and bottom-right. This
            // matches the BL, TL, TR, BR order in which every generator adds its vertices.
            Vector2 uv1 = new Vector2(uvValues.x, uvValues.y);
            Vector2 uv2 = new Vector2(uvValues.x, uvValues.w);
            Vector2 uv3 = new Vector2(uvValues.z, uvValues.w);
            Vector2 uv4 = new Vector2(uvValues.z, uvValues.y);

            // Each generator returns the index its next vertex would get. A layer that is skipped
            // returns the index unchanged, so the triangle indices of the following layers stay
            // correct.
            int index = 0;
            // The shadow is added first and the border last, so the triangles sit in the index
            // buffer in the order shadow, fill, border.
            index = GenerateShadowVertices(vh, index, actualRect, vertexPositions, uv1, uv2, uv3, uv4, radii, borderWidth);
            index = GenerateFillVertices(vh, index, actualRect, vertexPositions, uv1, uv2, uv3, uv4, radii, borderWidth);
            index = GenerateBorderVertices(vh, index, actualRect, vertexPositions, uv1, uv2, uv3, uv4, radii, borderWidth);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Matches the four indices that GetColour and SetColour handle.
        /// </summary>
        public int NumColours
        {
            get
            {
                return 4;
            }
        }

        /// <summary>
        /// Maps to the Graphic colour. The fill and border generators multiply this into their
        /// vertex colours, but the shadow generator does not.
        /// </summary>
        public Color TintColour
        {
            get
            {
                return this.color;
            }
            set
            {
                this.color = value;
            }
        }

        /// <summary>
        /// A fill colour with zero alpha makes GenerateFillVertices skip the fill quad entirely.
        /// </summary>
        public Color FillColour
        {
            get
            {
                return m_FillColour;
            }
            set
            {
                if (m_FillColour != value)
                {
                    m_FillColour = value;
                    SetVerticesDirty();
                }
            }
        }

        /// <summary>
        /// A border colour with zero alpha makes GenerateBorderVertices skip the border quad.
        /// </summary>
        public Color BorderColour
        {
            get
            {
                return m_BorderColour;
            }
            set
            {
                if (m_BorderColour != value)
                {
                    m_BorderColour = value;
                    SetVerticesDirty();
                }
            }
        }

        public Color ShadowColour
        {
            get
            {
                return m_ShadowColour;
            }
            set
            {
                if (m_ShadowColour != value)
                {
                    m_ShadowColour = value;
                    SetVerticesDirty();
                }
            }
        }

        /// <summary>
        /// Stored even while the border is disabled, and only drawn once EnableBorder is true.
        /// </summary>
        public float BorderWidth
        {
            get
            {
                return m_BorderWidth;
            }
            set
            {
                // Approximately avoids a mesh rebuild when the new value differs only by float
                // rounding.
                if (!Mathf.Approximately(m_BorderWidth, value))
                {
                    m_BorderWidth = value;
                    SetVerticesDirty();
                }
            }
        }

        /// <summary>
        /// Top left corner radius
        /// </summary>
        public float RadiusTL
        {
            get
            {
                return m_RadiusTL;
            }
            set
            {
                // Any value is stored as given, including negative or oversized ones. Clamping
                // happens only when the mesh is built.
                if (!Mathf.Approximately(m_RadiusTL, value))
                {
                    m_RadiusTL = value;
                    SetVerticesDirty();
                }
            }
        }

        /// <summary>
        /// Top right corner radius
        /// </summary>
        public float RadiusTR
        {
            get
            {
                return m_RadiusTR;
            }
            set
            {
                if (!Mathf.Approximately(m_RadiusTR, value))
                {
                    m_RadiusTR = value;
                    SetVerticesDirty();
                }
            }
        }

        /// <summary>
        /// Bottom right corner radius
        /// </summary>
        public float RadiusBR
        {
            get
            {
                return m_RadiusBR;
            }
            set
            {
                if (!Mathf.Approximately(m_RadiusBR, value))
                {
                    m_RadiusBR = value;
                    SetVerticesDirty();
                }
            }
        }

        /// <summary>
        /// Bottom left corner radius
        /// </summary>
        public float RadiusBL
        {
            get
            {
                return m_RadiusBL;
            }
            set
            {
                if (!Mathf.Approximately(m_RadiusBL, value))
                {
                    m_RadiusBL = value;
                    SetVerticesDirty();
                }
            }
        }


        /// <summary>
        /// Besides being passed to the shadow layer, the blur sets how far the shadow quad grows
        /// unless ManualShadowScale is on.
        /// </summary>
        public float ShadowBlur
        {
            get
            {
                return m_ShadowBlur;
            }
            set
            {
                if (!Mathf.Approximately(m_ShadowBlur, value))
                {
                    m_ShadowBlur = value;
                    SetVerticesDirty();
                }
            }
        }

        public Vector2 ShadowOffset
        {
            get
            {
                return m_ShadowOffset;
            }
            set
            {
                if (m_ShadowOffset != value)
                {
                    m_ShadowOffset = value;
                    SetVerticesDirty();
                }
            }
        }

        /// <summary>
        /// Marks the mesh dirty even though it only changes the mesh while ManualShadowScale is
        /// true.
        /// </summary>
        public float ShadowScale
        {
            get
            {
                return m_ShadowScale;
            }
            set
            {
                if (!Mathf.Approximately(m_ShadowScale, value))
                {
                    m_ShadowScale = value;
                    SetVerticesDirty();
                }
            }
        }

        public bool EnableShadow
        {
            get
            {
                return m_EnableShadow;
            }
            set
            {
                if (m_EnableShadow != value)
                {
                    m_EnableShadow = value;
                    SetVerticesDirty();
                }
            }
        }

        public bool EnableBorder
        {
            get
            {
                return m_EnableBorder;
            }
            set
            {
                if (m_EnableBorder != value)
                {
                    m_EnableBorder = value;
                    SetVerticesDirty();
                }
            }
        }

        public bool ManualShadowScale
        {
            get
            {
                return m_ManualShadowScale;
            }
            set
            {
                if (m_ManualShadowScale != value)
                {
                    m_ManualShadowScale = value;
                    SetVerticesDirty();
                }
            }
        }

        /// <summary>
        /// Changes the mesh only when FillStyle is not None, because only then do the position and
        /// UV helpers read fillAmount.
        /// </summary>
        public float FillAmount
        {
            get
            {
                return fillAmount;
            }
            set
            {
                // Sets the base Image fill amount, which marks the vertices dirty on a change.
                fillAmount = value;
            }
        }

        public FillStyles FillStyle
        {
            get
            {
                return m_FillStyle;
            }
            set
            {
                if (m_FillStyle != value)
                {
                    m_FillStyle = value;
                    SetVerticesDirty();
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Indices outside 0..3 return Color.clear rather than throwing.
        /// </summary>
        public Color GetColour(int index)
        {
            switch (index)
            {
                case 0:
                    return TintColour;
                case 1:
                    return FillColour;
                case 2:
                    return BorderColour;
                case 3:
                    return ShadowColour;
                default:
                    return Color.clear;
            }
        }

        /// <summary>
        /// Indices outside 0..3 are ignored. Each case goes through its property setter, so a
        /// changed colour triggers a rebuild.
        /// </summary>
        public void SetColour(int index, Color colour)
        {
            switch (index)
            {
                case 0:
                    TintColour = colour;
                    break;
                case 1:
                    FillColour = colour;
                    break;
                case 2:
                    BorderColour = colour;
                    break;
                case 3:
                    ShadowColour = colour;
                    break;
            }
        }

        /// <summary>
        /// Does the same as the FillAmount setter.
        /// </summary>
        public void SetFillAmount(float value)
        {
            fillAmount = value;
        }

        /// <summary>
        /// Moves one edge inward by the unfilled fraction. For a rect at x=-50 with width 100 and
        /// fillAmount 0.25, HorizontalForward moves xMax from 50 to 50-100*0.75=-25, leaving the
        /// left quarter.
        /// </summary>
        private Vector4 GetVertexPositions(Rect r)
        {
            Vector4 pos = new Vector4(r.x, r.y, r.x + r.width, r.y + r.height);
            float invFillAmount = 1f - fillAmount;

            switch (m_FillStyle)
            {
                case FillStyles.HorizontalBackwards:
                    pos.x += r.width * invFillAmount;
                    break;
                case FillStyles.HorizontalForward:
                    pos.z -= r.width * invFillAmount;
                    break;
                case FillStyles.VerticalBackwards:
                    pos.y += r.height * invFillAmount;
                    break;
                case FillStyles.VerticalForward:
                    pos.w -= r.height * invFillAmount;
                    break;
                default:
                    break;
            }

            return pos;
        }

        /// <summary>
        /// Crops the UV range by the same fraction as the positions, so the sprite is cut off
        /// rather than squashed. In the example above, uv.z becomes 0.25. The rect argument is not
        /// read.
        /// </summary>
        private Vector4 GetUVValues(Rect r)
        {
            Vector4 uv = new Vector4(0.0f, 0.0f, 1f, 1f);
            float invFillAmount = 1f - fillAmount;

            switch (m_FillStyle)
            {
                case FillStyles.HorizontalBackwards:
                    uv.x = invFillAmount;
                    break;
                case FillStyles.HorizontalForward:
                    uv.z = fillAmount;
                    break;
                case FillStyles.VerticalBackwards:
                    uv.y = invFillAmount;
                    break;
                case FillStyles.VerticalForward:
                    uv.w = fillAmount;
                    break;
                default:
                    break;
            }

            return uv;
        }

        /// <summary>
        /// Generates the vertex info for a border
        /// </summary>
        private int GenerateBorderVertices(VertexHelper vh, int i, Rect rect, Vector4 vertexPositions, Vector2 uv1, Vector2 uv2, Vector2 uv3, Vector2 uv4, Vector4 radii, float borderWidth)
        {
            // The check tests the stored m_BorderWidth, so a zero width or a transparent border
            // adds no vertices.
            if (m_EnableBorder && m_BorderWidth > 0f && m_BorderColour.a > 0f)
            {
                // z=1 marks this as the border layer, and w carries the border width. The layer
                // parameters travel in the fourth UV channel.
                Vector4 layerParams = new Vector4(0f, 0f, 1f, borderWidth);

                // The arguments fill these vertex slots in order: position, colour, then the UV
                // channels holding the sprite UV, rect size, radii and layer parameters, then
                // normal and tangent, both zero here.
                vh.AddVert(new Vector3(vertexPositions.x, vertexPositions.y), m_BorderColour * color, uv1, rect.size, radii, layerParams, Vector3.zero, Vector4.zero); // BL
                vh.AddVert(new Vector3(vertexPositions.x, vertexPositions.w), m_BorderColour * color, uv2, rect.size, radii, layerParams, Vector3.zero, Vector4.zero); // TL
                vh.AddVert(new Vector3(vertexPositions.z, vertexPositions.w), m_BorderColour * color, uv3, rect.size, radii, layerParams, Vector3.zero, Vector4.zero); // TR
                vh.AddVert(new Vector3(vertexPositions.z, vertexPositions.y), m_BorderColour * color, uv4, rect.size, radii, layerParams, Vector3.zero, Vector4.zero); // BR

                // The triangles are BL-TL-TR and TR-BR-BL, and together they cover the quad.
                vh.AddTriangle(i, i + 1, i + 2);
                vh.AddTriangle(i + 2, i + 3, i);

                // Advances past the four vertices just added, so the caller's next layer indexes
                // correctly.
                i += 4;
            }

            return i;
        }

        /// <summary>
        /// Generates the vertex info for the inner fill
        /// </summary>
        private int GenerateFillVertices(VertexHelper vh, int i, Rect rect, Vector4 vertexPositions, Vector2 uv1, Vector2 uv2, Vector2 uv3, Vector2 uv4, Vector4 radii, float borderWidth)
        {
            // A transparent fill adds nothing, which leaves a border-only or shadow-only shape.
            if (m_FillColour.a > 0f)
            {
                // Zero in x and z tells the fill apart from the shadow (x=1) and the border (z=1).
                // The border width is still passed in w.
                Vector4 layerParams = new Vector4(0f, 0f, 0f, borderWidth);

                // Unlike the other layers, each fill corner gets its own value in the normal slot:
                // (1,0,0), (0,1,0), (0,1,1) and (0,0,1) for BL, TL, TR and BR.
                vh.AddVert(new Vector3(vertexPositions.x, vertexPositions.y), m_FillColour * color, uv1, rect.size, radii, layerParams, new Vector3(1f, 0f, 0f), Vector4.zero); // BL
                vh.AddVert(new Vector3(vertexPositions.x, vertexPositions.w), m_FillColour * color, uv2, rect.size, radii, layerParams, new Vector3(0f, 1f, 0f), Vector4.zero); // TL
                vh.AddVert(new Vector3(vertexPositions.z, vertexPositions.w), m_FillColour * color, uv3, rect.size, radii, layerParams, new Vector3(0f, 1f, 1f), Vector4.zero); // TR
                vh.AddVert(new Vector3(vertexPositions.z, vertexPositions.y), m_FillColour * color, uv4, rect.size, radii, layerParams, new Vector3(0f, 0f, 1f), Vector4.zero); // BR

                vh.AddTriangle(i, i + 1, i + 2);
                vh.AddTriangle(i + 2, i + 3, i);

                i += 4;
            }

            return i;
        }

        /// <summary>
        /// Generates the vertex info for the shadow
        /// </summary>
        private int GenerateShadowVertices(VertexHelper vh, int i, Rect rect, Vector4 vertexPositions, Vector2 uv1, Vector2 uv2, Vector2 uv3, Vector2 uv4, Vector4 radii, float borderWidth)
        {
            // The shadow needs both the enable flag and a non-zero alpha.
            if (m_EnableShadow && m_ShadowColour.a > 0f)
            {
                // With blur 10 and ManualShadowScale off, the growth is 10/2=5 units on every
                // side.
                float shadowScale = m_ManualShadowScale ? m_ShadowScale : (m_ShadowBlur / 2f);
                // x=1 marks the shadow layer, and y carries the blur amount.
                Vector4 layerParams = new Vector4(1f, m_ShadowBlur, 0f, borderWidth);

                // The shadow colour is used as is, without the tint. Example: with xMin -50,
                // growth 5 and offset (5,-5), the bottom-left x is -50-5+5=-50.
                vh.AddVert(new Vector3(vertexPositions.x - shadowScale + m_ShadowOffset.x, vertexPositions.y - shadowScale + m_ShadowOffset.y), m_ShadowColour, uv1, rect.size, radii, layerParams, Vector3.zero, Vector4.zero); // BL
                vh.AddVert(new Vector3(vertexPositions.x - shadowScale + m_ShadowOffset.x, vertexPositions.w + shadowScale + m_ShadowOffset.y), m_ShadowColour, uv2, rect.size, radii, layerParams, Vector3.zero, Vector4.zero); // TL
                vh.AddVert(new Vector3(vertexPositions.z + shadowScale + m_ShadowOffset.x, vertexPositions.w + shadowScale + m_ShadowOffset.y), m_ShadowColour, uv3, rect.size, radii, layerParams, Vector3.zero, Vector4.zero); // TR
                vh.AddVert(new Vector3(vertexPositions.z + shadowScale + m_ShadowOffset.x, vertexPositions.y - shadowScale + m_ShadowOffset.y), m_ShadowColour, uv4, rect.size, radii, layerParams, Vector3.zero, Vector4.zero); // BR

                vh.AddTriangle(i, i + 1, i + 2);
                vh.AddTriangle(i + 2, i + 3, i);

                i += 4;
            }

            return i;
        }
        #endregion

        /// <summary>
        /// Fill styles
        /// </summary>
        public enum FillStyles
        {
            /// <summary>
            /// None draws the full rect. The Forward styles move the right or top edge toward the
            /// start. The Backwards styles move the left or bottom edge, so the filled part stays
            /// at the other end.
            /// </summary>
            None,
            HorizontalForward,
            HorizontalBackwards,
            VerticalForward,
            VerticalBackwards
        }
    }
}
