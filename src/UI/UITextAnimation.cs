/*
 * Animates TextMeshPro text by rewriting its vertex data each frame. The component registers as
 * the text's preprocessor, which turns bracket tags into rich-text and link markup, and it
 * snapshots the freshly generated vertices on each pre-render. LateUpdate copies that snapshot
 * into a working buffer, runs the global effects over all characters and each link's tag effects
 * over that link's range, then uploads only the colour or position streams the effects reported
 * changing. Because the buffer is reset from the snapshot every frame, effect offsets never build
 * up across frames.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Scaffold.UI
{
    public static class TextAnimOptionsExtensions
    {
        /// <summary>
        /// True only when every bit in flags is also set in options, so a mask combining COLOR and
        /// POSROT fails if options hold COLOR alone.
        /// </summary>
        public static bool Contains(this TextAnimOptions options, TextAnimOptions flags)
        {
            return (options & flags) == flags;
        }
    }


    // UITextAnimation ///////////////////////////////////

    [RequireComponent(typeof(TMP_Text))]
    public class UITextAnimation : MonoBehaviour, ITextPreprocessor
    {
        /// <summary>
        /// These run over every character in list order, and later effects see the vertex edits
        /// made by earlier ones.
        /// </summary>
        [SerializeField] private List<UITextAnimationEffect> m_GlobalEffects = new List<UITextAnimationEffect>();
        [SerializeField] private TextAnimOptions m_Options = TextAnimOptions.ALL;
        [SerializeField] private UITextAnimationTagList m_Tags = new UITextAnimationTagList();
        private TMP_Text                         m_Text;
        /// <summary>
        /// Stays null until the first pre-render, which keeps LateUpdate idle.
        /// </summary>
        private TMP_MeshInfo[]                   m_CachedMesh;  // serialized vertex data
        private TMP_MeshInfo[]                   m_UpdatedMesh; // will be turned into actual mesh

        #region MONOBEHAVIOUR METHODS

        protected void Awake()
        {
            m_Text = GetComponent<TMP_Text>();
            if (m_Text != null) {
                // Makes the text run PreprocessText before layout, so the link markup exists when
                // textInfo is built.
                m_Text.textPreprocessor  =  this;
                // Removing the handler first prevents a double subscription.
                m_Text.OnPreRenderText  -=  Text_OnPreRenderText;
                m_Text.OnPreRenderText  +=  Text_OnPreRenderText;
            }
        }

        protected void OnDisable()
        {
            // Forcing a rebuild replaces the animated vertices with freshly generated ones, so the
            // disabled text shows its plain layout.
            m_Text.Ref()?.ForceMeshUpdate();
        }
        
        protected void OnDestroy()
        {
            if (m_Text != null) {
                m_Text.OnPreRenderText -= Text_OnPreRenderText;
            }
        }

        protected void LateUpdate()
        {
            if (m_Text == null || m_Options == TextAnimOptions.NONE || m_CachedMesh == null || m_CachedMesh.Length == 0) {
                return;
            }

            var textInfo = m_Text.textInfo;
            var tagCount = textInfo.linkCount;
            var globalCount = m_GlobalEffects.Count;
            // Static text with no links and no global effects skips the per-frame mesh copy.
            var isDirty = tagCount > 0 || globalCount > 0;
            if (!isDirty) {
                return;
            }

            // This copy must come before the effects run, because several of them add offsets to
            // whatever the working buffer already holds.
            CopyMeshInfoVertexData(ref m_CachedMesh, ref m_UpdatedMesh);

            var now = Time.time;
            var flags = TMP_VertexDataUpdateFlags.None;

            for (var i = 0; i < m_GlobalEffects.Count; i++) {
                // Null slots contribute nothing, and the OR collects which streams any effect
                // touched.
                flags |= m_GlobalEffects[i] == null
                    ? TMP_VertexDataUpdateFlags.None
                    : m_GlobalEffects[i].Process(
                        textInfo, 0, textInfo.characterCount, ref m_CachedMesh, ref m_UpdatedMesh, now, m_Options);
            }

            for (int i=0; i<textInfo.linkCount; i++) {
                var linkInfo = textInfo.linkInfo[i];

                // The end index is exclusive: a link that starts at character 4 with length 3
                // covers characters 4, 5 and 6.
                flags |= ProcessTag(
                    linkInfo.hashCode,
                    textInfo,
                    linkInfo.linkTextfirstCharacterIndex,
                    linkInfo.linkTextfirstCharacterIndex + linkInfo.linkTextLength,
                    ref m_CachedMesh,
                    ref m_UpdatedMesh,
                    now);
            }

            if (flags.HasFlag(TMP_VertexDataUpdateFlags.Colors32)) {
                for (var i = 0; i < textInfo.meshInfo.Length; i++) {
                    textInfo.meshInfo[i].colors32 = m_UpdatedMesh[i].colors32;
                }

                m_Text.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);
            }

            // Positions are written onto each sub-mesh and uploaded per material index.
            if (flags.HasFlag(TMP_VertexDataUpdateFlags.Vertices)) {
                for (var i = 0; i < textInfo.meshInfo.Length; i++) {
                    var meshInfo = textInfo.meshInfo[i];
                    meshInfo.mesh.vertices = m_UpdatedMesh[i].vertices;
                    m_Text.UpdateGeometry(meshInfo.mesh, i);
                }
            }
        }
        #endregion
        #region PREPROCESSOR

        /// <summary>
        /// These are plain substring swaps in a fixed order: [b] opens a fixed colour tag rather
        /// than bold, [slow] maps to italics just like [i], [pause] is stripped, and [caps] maps to
        /// allcaps.
        /// </summary>
        public string PreprocessText(string text)
        {
            text = text.Replace("[b]", "<color=#FFC600>");
            text = text.Replace("[/b]", "</color>");

            text = text.Replace("[i]", "<i>");
            text = text.Replace("[/i]", "</i>");

            text = text.Replace("[slow]", "<i>");
            text = text.Replace("[/slow]", "</i>");

            text = text.Replace("[pause]", "");

            text = text.Replace("[caps]", "<allcaps>");
            text = text.Replace("[/caps]", "</allcaps>");

            if (m_Tags != null) {
                foreach (var tag in m_Tags.All) {
                    if (tag == null) {
                        continue;
                    }
                    // Each tag id becomes a TextMeshPro link, and the hash of that link id is what
                    // ProcessTag looks up later; for example, [wave]hi[/wave] becomes
                    // <link="wave">hi</link>.
                    text = text.Replace($"[{tag.Id}]", $"<link=\"{tag.Id}\">");
                    text = text.Replace($"[/{tag.Id}]", $"</link>");
                }
            }

            return text;
        }
        #endregion
        #region GLOBAL EFFECTS /////////////////////////

        /// <summary>
        /// Null or empty lists are ignored, and each item goes through AddGlobalEffect, which skips
        /// nulls and duplicates.
        /// </summary>
        public void AddGlobalEffects(IReadOnlyList<UITextAnimationEffect> effects)
        {
            if (effects is not { Count: > 0 }) {
                return;
            }

            for (var i = 0; i < effects.Count; i++) {
                AddGlobalEffect(effects[i]);
            }
        }

        public void RemoveGlobalEffects(IReadOnlyList<UITextAnimationEffect> effects)
        {
            if (effects is not { Count: > 0 }) {
                return;
            }

            for (var i = 0; i < effects.Count; i++) {
                RemoveGlobalEffect(effects[i]);
            }
        }

        /// <summary>
        /// Keeping each effect in the list only once stops it running twice per frame.
        /// </summary>
        public void AddGlobalEffect(UITextAnimationEffect effect)
        {
            if (effect == null) {
                return;
            }

            if(m_GlobalEffects.Contains(effect)) {
                return;
            }

            m_GlobalEffects.Add(effect);
        }

        public void RemoveGlobalEffect(UITextAnimationEffect effect)
        {
            if (effect == null) {
                return;
            }

            var index = m_GlobalEffects.IndexOf(effect);
            if (index < 0) {
                return;
            }

            m_GlobalEffects.RemoveAt(index);
        }
        #endregion
        #region HELPER

        private void Text_OnPreRenderText(TMP_TextInfo info)
        {
            // Runs after each regeneration, so animation starts from the latest layout.
            m_CachedMesh = info.CopyMeshInfoVertexData();
        }
        private TMP_VertexDataUpdateFlags ProcessTag(
            int               tagHash,
            TMP_TextInfo      textInfo, 
            int               startIndex, 
            int               endIndex,
            ref TMP_MeshInfo[] sourceMesh,    // serialized 
            ref TMP_MeshInfo[] updatedMesh,
            float time)
        {
            // Links whose id matches no tag stay unanimated.
            var tag = m_Tags.GetFromHash(tagHash);
            if (tag == null) {
                return TMP_VertexDataUpdateFlags.None;
            }

            return tag.Process(
                textInfo,
                m_Options,
                ref sourceMesh,
                ref updatedMesh,
                startIndex, endIndex, time);
        }

        private static void CopyMeshInfoVertexData(ref TMP_MeshInfo[] src, ref TMP_MeshInfo[] dst)
        {
            // The outer array is rebuilt only when the sub-mesh count changes, and each slot then
            // gets arrays sized to its source vertex count.
            if (dst == null || dst.Length != src.Length) {
                dst = new TMP_MeshInfo[src.Length];
                for (var i = 0; i < dst.Length; i++) {
                    var vertexCount = src[i].vertices.Length;
                    dst[i].vertices = new Vector3[vertexCount];
                    dst[i].uvs0 = new Vector4[vertexCount];
                    dst[i].uvs2 = new Vector2[vertexCount];
                    dst[i].colors32 = new Color32[vertexCount];
                }
            }

            for (var i = 0; i < dst.Length; i++) {
                var vertexCount = src[i].vertices.Length;

                // A sub-mesh whose vertex count changed gets fresh arrays without touching the
                // others.
                if (dst[i].vertices.Length != vertexCount) {
                    dst[i].vertices = new Vector3[vertexCount];
                    dst[i].uvs0 = new Vector4[vertexCount];
                    dst[i].uvs2 = new Vector2[vertexCount];
                    dst[i].colors32 = new Color32[vertexCount];
                }

                Array.Copy(src[i].vertices, dst[i].vertices, vertexCount);
                Array.Copy(src[i].uvs0, dst[i].uvs0, vertexCount);
                Array.Copy(src[i].uvs2, dst[i].uvs2, vertexCount);
                Array.Copy(src[i].colors32, dst[i].colors32, vertexCount);
            }
        }
        #endregion
    }
}
