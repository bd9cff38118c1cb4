/*
 * Lifts each visible character upward in a repeating bounce whose phase trails by character index.
 * Vertex changes are returned only when position/rotation animation is enabled.
 */
using System;
using TMPro;
using UnityEngine;

namespace Scaffold.UI
{
    [CreateAssetMenu(menuName = "Scaffold/UI/Text Animation/Text Bounce Effect")]
    public class UITextBounceEffect : UITextAnimationEffect
    {
        [SerializeField] private float m_Speed        = 1;
        [SerializeField] private float m_Frequency    = 0.1f;
        [SerializeField] private float m_Height       = 1f;
        /// <summary>
        /// Sets how long each character rests per cycle: the phase spans 1 plus this value, and
        /// only the final unit of that span moves the character.
        /// </summary>
        [SerializeField, Min(0)] private float m_characterSkip = 0;

        // SUPPORTING METHODS ///////////////////////////

        public override TMP_VertexDataUpdateFlags Process(
            TMP_TextInfo      textInfo,
            int               startIndex,
            int               endIndex,
            ref TMP_MeshInfo[] sourceMesh,    // serialized 
            ref TMP_MeshInfo[] updatedMesh,
            float time,  TextAnimOptions options)
        {
            if (!options.Contains(TextAnimOptions.POSROT)) {
                return TMP_VertexDataUpdateFlags.None;
            }

            var animTime = time * m_Speed;

            for (var i = startIndex; i < endIndex; i++) {
                var charInfo = textInfo.characterInfo[i];

                if (!charInfo.isVisible) {
                    continue;
                }

                // Offsets are scaled against a 32-point reference, so a 64-point glyph bounces
                // twice as high.
                var fontScale = charInfo.pointSize / 32;

                // Example with skip 0, speed 1 and frequency 0.1: at time 0, character 2 gets
                // Repeat(-0.2, 1) = 0.8, which mirrors to 0.4 and lifts by height × (1 − 0.6³) =
                // 0.784 × height × fontScale.
                var phase = Mathf.Repeat(animTime + i*-m_Frequency, 1 + m_characterSkip) - m_characterSkip;
                var offset = 0f;
                if(phase > 0) {
                    phase = phase > 0.5f ? (1 - phase) * 2 : phase * 2; //mirror after .5
                    offset = m_Height * fontScale * (1 - (1 - phase) * (1 - phase) * (1 - phase)); // cubic out
                }

                for (var j = 0; j < 4; j++) {
                    // Reads the working buffer, so the lift stacks on offsets from effects that
                    // ran earlier.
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
