// Stand-in for UGUI, not the package: UnityEngine.UI mesh generation (UIVertex, VertexHelper,
// IMeshModifier, BaseMeshEffect and Graphic's rebuild: a dirty graphic fills a VertexHelper, its
// mesh modifiers change it and the mesh goes to the CanvasRenderer after LateUpdate or on
// Canvas.ForceUpdateCanvases; nothing is drawn).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector4 uv0;
        public Vector4 uv1;
        public Vector4 uv2;
        public Vector4 uv3;
    }

    public class VertexHelper
    {
        private readonly List<UIVertex> m_Vertices = new List<UIVertex>();

        public int currentVertCount => m_Vertices.Count;

        public void Clear()
        {
            m_Vertices.Clear();
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = m_Vertices[i];

        public void SetUIVertex(UIVertex vertex, int i) => m_Vertices[i] = vertex;

        public void AddVert(Vector3 position, Color32 color, Vector4 uv0, Vector4 uv1, Vector4 uv2, Vector4 uv3, Vector3 normal, Vector4 tangent)
        {
            m_Vertices.Add(new UIVertex { position = position, color = color, uv0 = uv0, uv1 = uv1, uv2 = uv2, uv3 = uv3, normal = normal, tangent = tangent });
        }

        /// <summary>
        /// Triangles only matter to drawing, and nothing is drawn.
        /// </summary>
        public void AddTriangle(int idx0, int idx1, int idx2)
        {
        }

        /// <summary>
        /// Unity's FillMesh also writes uvs, normals, tangents and the triangles. In this stub the
        /// mesh gets only positions and colours.
        /// </summary>
        public void FillMesh(Mesh mesh)
        {
            mesh.vertices = m_Vertices.Select(v => v.position).ToArray();
            mesh.colors32 = m_Vertices.Select(v => v.color).ToArray();
        }
    }

    public interface IMeshModifier
    {
        void ModifyMesh(VertexHelper verts);
    }

    /// <summary>
    /// Rebuilds its graphic's mesh when enabled or disabled.
    /// </summary>
    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        public Graphic graphic => GetComponent<Graphic>();

        public abstract void ModifyMesh(VertexHelper vh);

        protected override void OnEnable() => SetDirty();

        protected override void OnDisable() => SetDirty();

        private void SetDirty()
        {
            if (graphic != null)
            {
                graphic.SetVerticesDirty();
            }
        }
    }

    public abstract partial class Graphic
    {
        private static readonly HashSet<Graphic> ms_Dirty = new HashSet<Graphic>();
        private static Material ms_DefaultMaterial;
        [SerializeField] private Material m_Material;

        static Graphic()
        {
            Canvas.willRenderCanvases += Rebuild;
            Player.FrameUpdated += Rebuild;
        }

        /// <summary>
        /// The material set, else the shared default one.
        /// </summary>
        public virtual Material material
        {
            get => m_Material != null ? m_Material : ms_DefaultMaterial ??= new Material();
            set { m_Material = value; SetMaterialDirty(); }
        }

        public virtual Material materialForRendering => material;

        public virtual void SetVerticesDirty() => ms_Dirty.Add(this);

        /// <summary>
        /// Unity handles material changes apart from vertex changes and then only updates the
        /// material. In this stub either call queues the same full rebuild, with repopulating and
        /// mesh modifiers.
        /// </summary>
        public virtual void SetMaterialDirty() => ms_Dirty.Add(this);

        /// <summary>
        /// The rect of the RectTransform (no pixel snapping).
        /// </summary>
        public Rect GetPixelAdjustedRect() => ((RectTransform)transform).rect;

        /// <summary>
        /// One quad over the rect in the graphic's colour.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = GetPixelAdjustedRect();
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), color, new Vector4(0f, 0f, 0f, 0f), Vector4.zero, Vector4.zero, Vector4.zero, Vector3.zero, Vector4.zero);
            vh.AddVert(new Vector3(r.xMin, r.yMax), color, new Vector4(0f, 1f, 0f, 0f), Vector4.zero, Vector4.zero, Vector4.zero, Vector3.zero, Vector4.zero);
            vh.AddVert(new Vector3(r.xMax, r.yMax), color, new Vector4(1f, 1f, 0f, 0f), Vector4.zero, Vector4.zero, Vector4.zero, Vector3.zero, Vector4.zero);
            vh.AddVert(new Vector3(r.xMax, r.yMin), color, new Vector4(1f, 0f, 0f, 0f), Vector4.zero, Vector4.zero, Vector4.zero, Vector3.zero, Vector4.zero);
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        protected override void OnEnable()
        {
            SetVerticesDirty();
            SetMaterialDirty();
        }

        private static void Rebuild()
        {
            var dirty = ms_Dirty.Where(g => g != null && g.isActiveAndEnabled).ToArray();
            ms_Dirty.Clear();
            foreach (var graphic in dirty)
            {
                var vh = new VertexHelper();
                graphic.OnPopulateMesh(vh);
                foreach (var modifier in graphic.GetComponents<IMeshModifier>())
                {
                    modifier.ModifyMesh(vh);
                }
                var mesh = new Mesh();
                vh.FillMesh(mesh);
                graphic.canvasRenderer.SetMesh(mesh);
                graphic.canvasRenderer.SetMaterial(graphic.materialForRendering, 0);
            }
        }
    }
}
