// Stand-in for TextMeshPro, not the package: TMPro.TMP_Text and TextMeshProUGUI; the mesh is
// built (one quad per visible character, half the font size wide) but nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TMPro
{
    /// <summary>
    /// A change of text, preprocessor, size or visible count, or enabling, rebuilds the mesh after
    /// this frame's LateUpdate, as the canvas does before rendering.
    /// </summary>
    public abstract class TMP_Text : UIBehaviour
    {
        private static readonly Regex ms_Tag = new Regex(@"\G<(/?)([a-z-]+|#[0-9a-f]+)(?:=""?([^"">]*)""?)?[^<>]*>", RegexOptions.IgnoreCase);
        private static readonly HashSet<TMP_Text> ms_Dirty = new HashSet<TMP_Text>();
        [SerializeField] private string m_Text = string.Empty;
        private ITextPreprocessor m_TextPreprocessor;
        private float m_FontSize = 36f;
        private Color m_Color = Color.white;
        private int m_MaxVisibleCharacters = 99999;
        private readonly TMP_TextInfo m_TextInfo = new TMP_TextInfo();
        private Mesh m_Mesh;

        static TMP_Text()
        {
            Player.FrameUpdated += () =>
            {
                var dirty = ms_Dirty.ToArray();
                ms_Dirty.Clear();
                foreach (var text in dirty.Where(t => t != null && t.isActiveAndEnabled))
                {
                    text.ForceMeshUpdate();
                }
            };
        }

        /// <summary>
        /// Raised when the mesh is built, before its vertex data goes to the mesh.
        /// </summary>
        public event Action<TMP_TextInfo> OnPreRenderText;

        public TMP_TextInfo textInfo => m_TextInfo;

        public ITextPreprocessor textPreprocessor
        {
            get => m_TextPreprocessor;
            set { m_TextPreprocessor = value; ms_Dirty.Add(this); }
        }

        public float fontSize
        {
            get => m_FontSize;
            set { m_FontSize = value; ms_Dirty.Add(this); }
        }

        public TMP_FontAsset font { get; set; }

        public FontStyles fontStyle { get; set; }

        /// <summary>
        /// The colour of the characters' vertices.
        /// </summary>
        public Color color
        {
            get => m_Color;
            set { m_Color = value; ms_Dirty.Add(this); }
        }

        public Material fontSharedMaterial { get; set; }

        public int maxVisibleCharacters
        {
            get => m_MaxVisibleCharacters;
            set { m_MaxVisibleCharacters = value; ms_Dirty.Add(this); }
        }

        /// <summary>
        /// The text shown; null reads back as empty.
        /// </summary>
        public virtual string text
        {
            get => m_Text;
            set { m_Text = value ?? string.Empty; ms_Dirty.Add(this); }
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        /// <summary>
        /// Builds textInfo now from the preprocessed text: rich-text tags give no characters, each
        /// closed &lt;link&gt; a linkInfo; a character that is not white space and within
        /// maxVisibleCharacters is visible and gets a quad, '\n' starts a line. Then
        /// OnPreRenderText, then all vertex data goes to the mesh.
        /// </summary>
        public void ForceMeshUpdate()
        {
            string source = m_TextPreprocessor == null ? m_Text : m_TextPreprocessor.PreprocessText(m_Text);
            var characters = new List<TMP_CharacterInfo>();
            var links = new List<TMP_LinkInfo>();
            var vertices = new List<Vector3>();
            var link = new TMP_LinkInfo();
            float x = 0f, y = 0f, width = m_FontSize / 2f;
            for (int i = 0; i < source.Length; i++)
            {
                Match tag = source[i] == '<' ? ms_Tag.Match(source, i) : Match.Empty;
                if (tag.Success)
                {
                    if (tag.Groups[2].Value.Equals("link", StringComparison.OrdinalIgnoreCase))
                    {
                        if (tag.Groups[1].Length == 0)
                        {
                            link = new TMP_LinkInfo { hashCode = TMP_TextUtilities.GetSimpleHashCode(tag.Groups[3].Value), linkTextfirstCharacterIndex = characters.Count };
                        }
                        else
                        {
                            link.linkTextLength = characters.Count - link.linkTextfirstCharacterIndex;
                            links.Add(link);
                        }
                    }
                    i += tag.Length - 1;
                    continue;
                }
                char c = source[i];
                var character = new TMP_CharacterInfo
                {
                    character = c, isVisible = !char.IsWhiteSpace(c) && characters.Count < m_MaxVisibleCharacters, pointSize = m_FontSize,
                    vertexIndex = vertices.Count, bottomLeft = new Vector3(x, y), topRight = new Vector3(x + width, y + m_FontSize),
                };
                if (character.isVisible)
                {
                    vertices.AddRange(new[] { character.bottomLeft, new Vector3(x, y + m_FontSize), character.topRight, new Vector3(x + width, y) });
                }
                characters.Add(character);
                x = c == '\n' ? 0f : x + width;
                y -= c == '\n' ? m_FontSize : 0f;
            }
            m_TextInfo.characterCount = characters.Count;
            m_TextInfo.characterInfo = characters.ToArray();
            m_TextInfo.linkCount = links.Count;
            m_TextInfo.linkInfo = links.ToArray();
            m_TextInfo.meshInfo = new[]
            {
                new TMP_MeshInfo
                {
                    mesh = m_Mesh ??= new Mesh(), vertices = vertices.ToArray(), uvs0 = new Vector4[vertices.Count],
                    uvs2 = new Vector2[vertices.Count], colors32 = Enumerable.Repeat((Color32)m_Color, vertices.Count).ToArray(),
                },
            };
            OnPreRenderText?.Invoke(m_TextInfo);
            UpdateVertexData(TMP_VertexDataUpdateFlags.All);
        }

        /// <summary>
        /// Sends the flagged vertex data of textInfo's mesh infos (positions, colours) to their meshes.
        /// </summary>
        public void UpdateVertexData(TMP_VertexDataUpdateFlags flags)
        {
            foreach (var meshInfo in m_TextInfo.meshInfo)
            {
                if ((flags & TMP_VertexDataUpdateFlags.Vertices) != 0)
                {
                    meshInfo.mesh.vertices = meshInfo.vertices;
                }
                if ((flags & TMP_VertexDataUpdateFlags.Colors32) != 0)
                {
                    meshInfo.mesh.colors32 = meshInfo.colors32;
                }
            }
        }

        /// <summary>
        /// Hands the mesh of sub-mesh index to its renderer; nothing is rendered here.
        /// </summary>
        public void UpdateGeometry(Mesh mesh, int index)
        {
        }

        protected override void OnEnable()
        {
            ms_Dirty.Add(this);
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
