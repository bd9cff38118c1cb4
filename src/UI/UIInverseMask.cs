using UnityEngine;
using UnityEngine.UI;

namespace Scaffold.UI
{
    /// <summary>
    /// Flips the stencil test to NotEqual so children draw only outside this image's shape.
    /// </summary>
    public class UIInverseMask : Image // Helper component for inverted 2D masks
    {
        private Material m_BaseMaterial;
        private Material m_StencilMaterial;

        public override Material materialForRendering
        {
            get
            {
                // A copy is made once per base material to leave the shared base material
                // unchanged.
                Material baseMaterial = base.materialForRendering;
                if (m_StencilMaterial == null || m_BaseMaterial != baseMaterial)
                {
                    if (m_StencilMaterial != null) Destroy(m_StencilMaterial);
                    m_BaseMaterial = baseMaterial;
                    m_StencilMaterial = new Material(baseMaterial);
                    m_StencilMaterial.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
                }
                return m_StencilMaterial;
            }
        }
    }
}
