/*
 * Rocks each visible character about its centre by a Perlin-noise angle that varies with time and
 * index, so glyphs wobble unevenly. Runs only with position/rotation animation on.
 */
using UnityEngine;
using TMPro;
using System;

namespace Scaffold.UI
{
    [CreateAssetMenuAttribute(menuName = "Scaffold/UI/Text Animation/Text RotShake Effect")]
    public class UITextRotShakeEffect : UITextAnimationEffect
    {
        [SerializeField] float m_Speed     = 1;
        [SerializeField] float m_Frequency = 0.1f;
        /// <summary>
        /// Peak rotation in degrees, converted to radians before use.
        /// </summary>
        [SerializeField] float m_maxAngle  = .1f;

        // SUPPORTING METHODS ///////////////////////////

        public override TMP_VertexDataUpdateFlags Process(
            TMP_TextInfo      textInfo,
            int               startIndex,
            int               endIndex,
            ref TMP_MeshInfo[] sourceMeshInfo,
            ref TMP_MeshInfo[] updatedMeshInfo,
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

                // Pivot is the midpoint of the character's quad as earlier effects left it (vertices
                // 0 and 2 are opposite corners), so the glyph rocks in place instead of swinging
                // around another point.
                var vertices = updatedMeshInfo[charInfo.materialReferenceIndex].vertices;
                var offset = (vertices[charInfo.vertexIndex] + vertices[charInfo.vertexIndex + 2]) * 0.5f;

                // The noise is remapped with *2 − 1 so the angle swings both ways; for example,
                // noise 0.75 with a max angle of 10 gives 5 degrees.
                var noise = Mathf.PerlinNoise1D(-time * m_Speed + i * m_Frequency) * 2 - 1;
                var angle = noise * m_maxAngle * Mathf.Deg2Rad;

                var cos = Mathf.Cos(angle);
                var sin = Mathf.Sin(angle);

                for (var j = 0; j < 4; j++) {
                    // Vertices are read from the working buffer, so the rotation applies on top of
                    // earlier moves.
                    var src = updatedMeshInfo[charInfo.materialReferenceIndex].vertices[charInfo.vertexIndex + j];

                    // This is a 2D rotation about the pivot: move to the pivot, rotate by the
                    // angle, move back, and keep z.
                    var x = cos * (src.x - offset.x) - sin * (src.y - offset.y) + offset.x;
                    var y = sin * (src.x - offset.x) + cos * (src.y - offset.y) + offset.y;

                    updatedMeshInfo[charInfo.materialReferenceIndex].vertices[charInfo.vertexIndex + j] =
                        new Vector3(x, y, src.z);

                }
            }

            // Also reports Colors32, so the animator re-uploads colours whenever this effect runs.
            return TMP_VertexDataUpdateFlags.Vertices | TMP_VertexDataUpdateFlags.Colors32;
        }
    }
}
