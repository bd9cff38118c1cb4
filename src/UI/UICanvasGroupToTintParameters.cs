using UnityEngine;
using UnityEngine.UI;

namespace Scaffold.UI
{
    /// <summary>
    /// Applies the blend value of a <see cref="CanvasGroup"/> to an <see cref="Image"/> material's shader parameters.
    /// </summary>
    internal sealed class UICanvasGroupToTintParameters : MonoBehaviour
    {
        /************************************************************************************************************************/

        [SerializeField]
        private CanvasGroup m_CanvasGroup;
        [SerializeField]
        private Image m_Graphics;

        /// <summary>
        /// Resolved once per instance so the string lookup is not repeated every frame.
        /// </summary>
        private readonly int m_Blend = Shader.PropertyToID("_Blend");

        /// <summary>
        /// The image's own copy of its material, so images sharing one are not all changed.
        /// </summary>
        private Material m_Material;

        /************************************************************************************************************************/

        private void Update()
        {
            // Skips the frame when either reference is unassigned.
            if (m_CanvasGroup == null || m_Graphics == null)
                return;

            var blend = m_CanvasGroup.alpha;
            // Copies the group's alpha into the shader's _Blend every frame, so fades driven by
            // the CanvasGroup also reach the image's own material.
            if (m_Graphics.material != m_Material)
            {
                if (m_Material != null) Destroy(m_Material);
                m_Graphics.material = m_Material = new Material(m_Graphics.material);
            }
            m_Material.SetFloat(m_Blend, blend);
        }

        /************************************************************************************************************************/
    }
}
