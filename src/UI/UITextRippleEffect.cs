/*
 * Moves visible characters up and down along a sine wave whose phase shifts by character index, so
 * a wave rolls across the text. Does nothing unless position/rotation animation is on.
 */
using System;
using TMPro;
using UnityEngine;

namespace Scaffold.UI
{
    [CreateAssetMenu(menuName = "Scaffold/UI/Text Animation/Text Ripple Effect")]
    public class UITextRippleEffect : UITextAnimationEffect
    {
        [SerializeField] float m_Speed     = 1;
        [SerializeField] float m_Frequency = 0.1f;
        [SerializeField] float m_Height    = 1f;

        // SUPPORTING METHODS ///////////////////////////

        public override TMP_VertexDataUpdateFlags Process(
            TMP_TextInfo      textInfo, 
            int               startIndex, 
            int               endIndex,
            ref TMP_MeshInfo[] sourceMesh,    // serialized 
            ref TMP_MeshInfo[] updatedMesh,
            float time, TextAnimOptions options)
        {
            if (!options.Contains(TextAnimOptions.POSROT)) {
                return TMP_VertexDataUpdateFlags.None;
            }

            for (var i = startIndex; i < endIndex; i++) {
                var charInfo = textInfo.characterInfo[i];

                if (!charInfo.isVisible) {
                    continue;
                }

                var fontScale = charInfo.pointSize / 32;

                // Example: speed 1, frequency 0.1, height 1 and 32-point text at time 0 give
                // character 5 an offset of sin(0.5) ≈ 0.479; the minus on time makes the wave
                // travel toward higher indexes.
                var offset = Mathf.Sin(-time * m_Speed + i * m_Frequency) * m_Height * fontScale;

                for (var j = 0; j < 4; j++) {
                    // Only y changes, and it is added to the working buffer so earlier effects'
                    // offsets are kept.
                    var srcV = updatedMesh[charInfo.materialReferenceIndex].vertices[
                        charInfo.vertexIndex + j];
                    updatedMesh[charInfo.materialReferenceIndex].vertices[
                        charInfo.vertexIndex + j] = new Vector3(
                            srcV.x,
                            srcV.y + offset,
                            srcV.z
                        );
                }
            }

            return TMP_VertexDataUpdateFlags.Vertices;
        }
    }
}
