/*
 * Multiplies each vertex colour of the attached UI graphic by a four-corner colour gradient, so
 * the graphic's own colour is kept and tinted rather than replaced. ModifyMesh runs during the
 * graphic's mesh rebuild and picks each vertex's gradient colour from its first UV channel. Each
 * colour property setter stores its value and asks the graphic to rebuild its vertices, so the
 * gradient is applied again on the next rebuild.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scaffold.UI
{
    /// <summary>
    /// Applies a linear vertex color gradient (evaluated in UV/rect space) to a Text or Image component
    /// </summary>
    public sealed class UIGradientEffect : BaseMeshEffect
    {
        #region Inspector fields
        [SerializeField]
        private Color m_TopLeft = Color.white;
        [SerializeField]
        private Color m_TopRight = Color.white;
        [SerializeField]
        private Color m_BottomLeft = Color.white;
        [SerializeField]
        private Color m_BottomRight = Color.white;
        #endregion

        #region Overrides
        /// <summary>
        /// The gradient is bilinear in uv0. It blends left to right along the top and along the
        /// bottom edge, then blends bottom to top. For example, uv0 (0,0) gives BottomLeft, (1,1)
        /// gives TopRight and (0.5,0.5) gives the average of all four corners. Because the blend is
        /// unclamped, UVs outside 0..1 extrapolate past the corner colours.
        /// </summary>
        public override void ModifyMesh(VertexHelper vh)
        {
            // A disabled effect leaves the mesh untouched, so the plain vertex colours show.
            if (!this.enabled)
            {
                return;
            }

            UIVertex v = new UIVertex();

            for (int i = 0; i < vh.currentVertCount; i++)
            {
                vh.PopulateUIVertex(ref v, i);

                var top = Color.LerpUnclamped(m_TopLeft, m_TopRight, v.uv0.x);
                var bottom = Color.LerpUnclamped(m_BottomLeft, m_BottomRight, v.uv0.x);
                var gradient = Color.LerpUnclamped(bottom, top, v.uv0.y);

                // Multiplying rather than assigning keeps any colour already on the vertex. A
                // white gradient therefore changes nothing.
                v.color *= gradient;

                // Writes the changed vertex back at the same index, so vertex count and triangles
                // stay as they were.
                vh.SetUIVertex(v, i);
            }
        }
        #endregion

        #region Properties
        public Color TopLeft
        {
            get
            {
                return m_TopLeft;
            }
            set
            {
                m_TopLeft = value;
                SetDirty();
            }
        }

        public Color TopRight
        {
            get
            {
                return m_TopRight;
            }
            set
            {
                m_TopRight = value;
                SetDirty();
            }
        }

        public Color BottomLeft
        {
            get
            {
                return m_BottomLeft;
            }
            set
            {
                m_BottomLeft = value;
                SetDirty();
            }
        }

        public Color BottomRight
        {
            get
            {
                return m_BottomRight;
            }
            set
            {
                m_BottomRight = value;
                SetDirty();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Forces a vertex rebuild, which calls ModifyMesh again with the new corner colours.
        /// </summary>
        private void SetDirty()
        {
            graphic.SetVerticesDirty();
        }
        #endregion
    }
}
