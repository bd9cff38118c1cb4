/*
 * Moves each visible character around a small circle, with each character's angle offset by its
 * index so the motion travels along the text. Works only when position/rotation animation is
 * enabled.
 */
using UnityEngine;
using TMPro;
using System;

namespace Scaffold.UI
{
    [CreateAssetMenu(menuName = "Scaffold/UI/Text Animation/Text CircularMotion Effect")]
    public class UITextCircularMotionEffect : UITextAnimationEffect
    {
        [SerializeField] float m_Speed     = 1;
        [SerializeField] float m_Frequency = 0.1f;
        [SerializeField] float m_radius    = .1f;

        // SUPPORTING METHODS ///////////////////////////

        public override TMP_VertexDataUpdateFlags Process(
            TMP_TextInfo       textInfo,
            int                startIndex,
            int                endIndex,
            ref TMP_MeshInfo[] sourceMesh,
            ref TMP_MeshInfo[] updatedMesh,
            float              time, 
            TextAnimOptions    options)
        {
            if (!options.Contains(TextAnimOptions.POSROT)) {
                return TMP_VertexDataUpdateFlags.None;
            }

            for (var i = startIndex; i < endIndex; i++) {
                var charInfo = textInfo.characterInfo[i];

                if (!charInfo.isVisible) {
                    continue;
                }

                // Dividing pointSize by 32 scales the radius relative to a 32-point glyph.
                var fontScale = charInfo.pointSize / 32;

                // The angle wraps into 0..2π; for example, speed 1, frequency 0.1 and time 0 give
                // character 3 an angle of 0.3 radians and an offset of (cos 0.3, sin 0.3) × radius
                // × fontScale.
                var angle = Mathf.Repeat(-time * m_Speed + i * m_Frequency, 2*Mathf.PI);
                var offsetX = Mathf.Cos(angle)*m_radius*fontScale;
                var offsetY = Mathf.Sin(angle)*m_radius*fontScale;

                for (var j = 0; j < 4; j++) {
                    var srcV = sourceMesh[charInfo.materialReferenceIndex].vertices[
                        charInfo.vertexIndex + j];

                    var dstV = updatedMesh[charInfo.materialReferenceIndex].vertices[
                        charInfo.vertexIndex + j];

                    // The offset is added to the working buffer's vertex, so it stacks on earlier
                    // effects' moves, and all four corners shift equally, which keeps the glyph's
                    // shape.
                    updatedMesh[charInfo.materialReferenceIndex].vertices[
                        charInfo.vertexIndex + j] = dstV + new Vector3(
                            offsetX,
                            offsetY,
                            0f
                        );
                }
            }
       
            return TMP_VertexDataUpdateFlags.Vertices;
        }
    }
}
