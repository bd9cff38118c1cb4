// Stand-in for the Unity engine, not the engine: UnityEngine.Mesh, vertex positions and colours
// only (nothing is drawn).
using System;

namespace UnityEngine
{
    /// <summary>
    /// As in the engine, setting an array copies it in and reading gives a copy.
    /// </summary>
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = Array.Empty<Vector3>();
        private Color32[] m_Colors32 = Array.Empty<Color32>();

        public Vector3[] vertices
        {
            get => (Vector3[])m_Vertices.Clone();
            set => m_Vertices = (Vector3[])value.Clone();
        }

        public Color32[] colors32
        {
            get => (Color32[])m_Colors32.Clone();
            set => m_Colors32 = (Color32[])value.Clone();
        }
    }
}
