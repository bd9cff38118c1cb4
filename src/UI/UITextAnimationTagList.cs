using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Scaffold.UI
{
    /// <summary>
    /// The tags a UITextAnimation knows: [id]...[/id] in its text becomes a link that the tag's
    /// effects animate.
    /// </summary>
    [Serializable]
    public class UITextAnimationTagList
    {
        [Serializable]
        public class Tag
        {
            [SerializeField] private string m_Id;
            [SerializeField] private List<UITextAnimationEffect> m_Effects = new List<UITextAnimationEffect>();

            public string Id => m_Id;

            /// <summary>
            /// Runs the tag's effects in order over the link's characters.
            /// </summary>
            public TMP_VertexDataUpdateFlags Process(TMP_TextInfo textInfo, TextAnimOptions options, ref TMP_MeshInfo[] sourceMesh,
                ref TMP_MeshInfo[] updatedMesh, int startIndex, int endIndex, float time)
            {
                var flags = TMP_VertexDataUpdateFlags.None;
                foreach (var effect in m_Effects)
                {
                    if (effect != null)
                    {
                        flags |= effect.Process(textInfo, startIndex, endIndex, ref sourceMesh, ref updatedMesh, time, options);
                    }
                }
                return flags;
            }
        }

        [SerializeField] private List<Tag> m_Tags = new List<Tag>();

        public IReadOnlyList<Tag> All => m_Tags;

        /// <summary>
        /// The tag whose id has this link hash (as TMP hashes a link's id), or null.
        /// </summary>
        public Tag GetFromHash(int hash)
        {
            foreach (var tag in m_Tags)
            {
                if (tag != null && TMP_TextUtilities.GetSimpleHashCode(tag.Id) == hash)
                {
                    return tag;
                }
            }
            return null;
        }
    }
}
