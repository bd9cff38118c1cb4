// Stand-in for the Unity engine, not the engine: UnityEngine.Canvas, CanvasRenderer and CanvasGroup
// (UI module).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public delegate void WillRenderCanvases();

        /// <summary>
        /// Raised before canvases render and on ForceUpdateCanvases; layout rebuilds hang here.
        /// </summary>
        public static event WillRenderCanvases willRenderCanvases;

        public static void ForceUpdateCanvases()
        {
            willRenderCanvases?.Invoke();
        }
    }

    /// <summary>
    /// Holds the tint a Graphic's cross-fade sets, and the mesh and material its rebuild sets
    /// (nothing is drawn).
    /// </summary>
    public sealed class CanvasRenderer : Component
    {
        private Color m_Color = Color.white;
        private Mesh m_Mesh;
        private Material m_Material;

        public void SetMesh(Mesh mesh) => m_Mesh = mesh;

        public Mesh GetMesh() => m_Mesh;

        public void SetMaterial(Material material, int index) => m_Material = material;

        public Material GetMaterial(int index = 0) => m_Material;

        public Color GetColor() => m_Color;

        public void SetColor(Color color) => m_Color = color;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
