/*
 * Pulses each visible character's size about its centre with a sine wave that shifts by character
 * index. Skipped unless position/rotation animation is enabled.
 */
using UnityEngine;
using TMPro;
using System;

namespace Scaffold.UI
{
    [CreateAssetMenu(menuName = "Scaffold/UI/Text Animation/Text Scale Effect")]
    public class UITextScaleEffect : UITextAnimationEffect
    {
        [SerializeField] float  m_Speed     = 1;
        [SerializeField] float  m_Frequency = 0.1f;
        /// <summary>
        /// Peak scale change as a fraction, before font-size weighting.
        /// </summary>
        [SerializeField] float  m_Difference = 0.1f;

        // SUPPORTING METHODS ///////////////////////////

        public override TMP_VertexDataUpdateFlags Process(
            TMP_TextInfo      textInfo,
            int               startIndex,
            int               endIndex,
            ref TMP_MeshInfo[] sourceMesh,
            ref TMP_MeshInfo[] updatedMesh,
            float             time,
            TextAnimOptions options)
        {
            if (!options.Contains(TextAnimOptions.POSROT)) {
                return TMP_VertexDataUpdateFlags.None;
            }

            for (var i = startIndex; i < endIndex; i++) {
                var charInfo = textInfo.characterInfo[i];

                if(!charInfo.isVisible) {
                    continue;
                }

                var fontScale = charInfo.pointSize / 32;

                var vertices = updatedMesh[charInfo.materialReferenceIndex].vertices;

                var bottomLeftLocal = vertices[charInfo.vertexIndex];
                var topRightLocal = vertices[charInfo.vertexIndex + 2];
                // Vertices 0 and 2 are opposite corners, so their midpoint is the quad centre used
                // as the scaling pivot.
                var offset = (bottomLeftLocal + topRightLocal) * 0.5f;

                var animatedOffset = -time * m_Speed + i * m_Frequency;
                // Larger text pulses more: at 64 points fontScale is 2, so a difference of 0.1
                // gives a scale between 0.8 and 1.2.
                var scale          = 1 + Mathf.Sin(animatedOffset) * m_Difference * fontScale;

                for (var j = 0; j < 4; j++) {
                    var srcV = vertices[charInfo.vertexIndex + j];
                    // Each corner moves toward or away from the centre by the scale, while z and
                    // the centre itself stay fixed.
                    updatedMesh[charInfo.materialReferenceIndex].vertices[charInfo.vertexIndex + j] = 
                        new Vector3((srcV.x - offset.x) * scale + offset.x,
                                    (srcV.y - offset.y) * scale + offset.y,
                                     srcV.z);
                }
            }

            return TMP_VertexDataUpdateFlags.Vertices;
        }
    }
}
