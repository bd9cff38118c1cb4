using TMPro;
using UnityEngine;

namespace Scaffold.UI
{
    /// <summary>
    /// An effect asset that UITextAnimation runs each frame over the whole text or a link's span.
    /// </summary>
    public abstract class UITextAnimationEffect : ScriptableObject
    {
        /// <summary>
        /// Changes the characters startIndex..endIndex (exclusive) of updatedMesh, which starts each
        /// frame as a copy of sourceMesh, and returns which vertex data it changed.
        /// </summary>
        public abstract TMP_VertexDataUpdateFlags Process(
            TMP_TextInfo textInfo,
            int startIndex,
            int endIndex,
            ref TMP_MeshInfo[] sourceMesh,
            ref TMP_MeshInfo[] updatedMesh,
            float time,
            TextAnimOptions options);
    }
}
