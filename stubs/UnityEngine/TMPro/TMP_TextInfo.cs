// Stand-in for TextMeshPro, not the package: the text info a TMP_Text builds (characters, links,
// meshes), ITextPreprocessor, FontStyles, TMP_VertexDataUpdateFlags and TMP's link hash.
using System;
using System.Linq;
using UnityEngine;

namespace TMPro
{
    public interface ITextPreprocessor
    {
        string PreprocessText(string text);
    }

    [Flags]
    public enum FontStyles
    {
        Normal = 0x0, Bold = 0x1, Italic = 0x2, Underline = 0x4, LowerCase = 0x8, UpperCase = 0x10,
        SmallCaps = 0x20, Strikethrough = 0x40, Superscript = 0x80, Subscript = 0x100, Highlight = 0x200,
    }

    [Flags]
    public enum TMP_VertexDataUpdateFlags
    {
        None = 0x0, Vertices = 0x1, Uv0 = 0x2, Uv2 = 0x4, Uv4 = 0x8, Colors32 = 0x10, All = 0xFF,
    }

    public struct TMP_CharacterInfo
    {
        public char character;
        public bool isVisible;
        public float pointSize;
        public int materialReferenceIndex;
        /// <summary>
        /// The first of the character's 4 vertices (bottom left, top left, top right, bottom right).
        /// </summary>
        public int vertexIndex;
        public Vector3 bottomLeft;
        public Vector3 topRight;
    }

    public struct TMP_LinkInfo
    {
        /// <summary>
        /// TMP_TextUtilities.GetSimpleHashCode of the link's id.
        /// </summary>
        public int hashCode;
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;
    }

    public struct TMP_MeshInfo
    {
        public Mesh mesh;
        public Vector3[] vertices;
        public Vector4[] uvs0;
        public Vector2[] uvs2;
        public Color32[] colors32;
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = Array.Empty<TMP_CharacterInfo>();
        public int linkCount;
        public TMP_LinkInfo[] linkInfo = Array.Empty<TMP_LinkInfo>();
        public TMP_MeshInfo[] meshInfo = Array.Empty<TMP_MeshInfo>();

        /// <summary>
        /// Copies of each mesh info's vertex arrays (no mesh).
        /// </summary>
        public TMP_MeshInfo[] CopyMeshInfoVertexData() => meshInfo.Select(m => new TMP_MeshInfo
        {
            vertices = (Vector3[])m.vertices.Clone(), uvs0 = (Vector4[])m.uvs0.Clone(),
            uvs2 = (Vector2[])m.uvs2.Clone(), colors32 = (Color32[])m.colors32.Clone(),
        }).ToArray();
    }

    public static class TMP_TextUtilities
    {
        /// <summary>
        /// The hash TMP gives a tag's value, a link's id among them.
        /// </summary>
        public static int GetSimpleHashCode(string s)
        {
            int hashCode = 0;
            foreach (char c in s)
            {
                hashCode = (hashCode << 5) + hashCode ^ c;
            }
            return hashCode;
        }
    }
}
