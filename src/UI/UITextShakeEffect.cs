/*
 * Jitters visible characters by Perlin-noise offsets on x and y, sampled separately per axis and
 * per character index, so each glyph shakes differently. Runs only with position/rotation
 * animation on.
 */
using System;
using TMPro;
using UnityEngine;

namespace Scaffold.UI
{
    [CreateAssetMenu(menuName = "Scaffold/UI/Text Animation/Text Shake Effect")]
    public class UITextShakeEffect : UITextAnimationEffect
    {
        [SerializeField] Vector2 m_Speed = new Vector2(1f,1f);
        /// <summary>
        /// The largest shake on each axis at 32-point size, scaled by pointSize / 32.
        /// </summary>
        [SerializeField] Vector2 m_Range = new Vector2(5f,5f);

        // SUPPORTING METHODS ///////////////////////////

        public override TMP_VertexDataUpdateFlags Process(
            TMP_TextInfo      textInfo,
            int               startIndex,
            int               endIndex,
            ref TMP_MeshInfo[] sourceMeshInfo,
            ref TMP_MeshInfo[] processedMeshInfo,
            float             time,
            TextAnimOptions options)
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

                // Starting the noise at the character index gives neighbours unrelated paths; for
                // example, at time 0 character 3 samples noise at 3 on both axes, and only the two
                // speeds pull the axes apart.
                var shakeX = Mathf.PerlinNoise1D(i + time * m_Speed.x) * 2 - 1;
                var shakeY = Mathf.PerlinNoise1D(i + time * m_Speed.y) * 2 - 1;

                var x = shakeX * m_Range.x * fontScale;
                var y = shakeY * m_Range.y * fontScale;

                for (var j = 0; j < 4; j++) {
                    var srcV = processedMeshInfo[charInfo.materialReferenceIndex].vertices[
                        charInfo.vertexIndex + j];
                    // Adds to the working buffer, so the shake stacks on earlier effects.
                    processedMeshInfo[charInfo.materialReferenceIndex].vertices[
                        charInfo.vertexIndex + j] = new Vector3(
                            srcV.x + x,
                            srcV.y + y,
                            srcV.z 
                        );
                }
            }

            return TMP_VertexDataUpdateFlags.Vertices;
        }
    }
}
