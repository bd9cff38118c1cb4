/*
 * Tints visible characters by multiplying each corner colour in the working buffer by a fixed
 * colour, which stacks with colour changes made by earlier effects.
 */
using UnityEngine;
using TMPro;
using System;

namespace Scaffold.UI
{
    [CreateAssetMenuAttribute(menuName = "Scaffold/UI/Text Animation/Text Color Effect")]
    public class UITextColorEffect : UITextAnimationEffect
    {
        [SerializeField] Color32 m_Colour = Color.white;

        // SUPPORTING METHODS ///////////////////////////

        public override TMP_VertexDataUpdateFlags Process(
            TMP_TextInfo textInfo,
            int startIndex,
            int endIndex,
            ref TMP_MeshInfo[] sourceMeshInfo,
            ref TMP_MeshInfo[] processedMeshInfo,
            float time,
            TextAnimOptions options)
        {
            // Only the four corners of each visible glyph are touched, because invisible
            // characters such as spaces have no quad to tint.
            for (var i = startIndex; i < endIndex; i++) {
                var charInfo = textInfo.characterInfo[i];

                if (!charInfo.isVisible) {
                    continue;
                }

                if (!options.Contains(TextAnimOptions.COLOR)) {
                    continue;
                }

                for (var j = 0; j < 4; j++) {
                    // Reading from the working buffer lets tints from earlier effects combine with
                    // this one.
                    var srcColor = processedMeshInfo[charInfo.materialReferenceIndex].colors32[
                        charInfo.vertexIndex + j];

                    processedMeshInfo[charInfo.materialReferenceIndex].colors32[
                        charInfo.vertexIndex + j] = srcColor.Multiply(m_Colour);
                }
            }

            // The Colors32 flag tells the animator to copy the working colours back and call
            // UpdateVertexData.
            return TMP_VertexDataUpdateFlags.Colors32;
        }
    }
}
