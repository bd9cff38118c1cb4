// Stand-in for the Unity engine, not the engine: UnityEngine.Bounds, an axis-aligned box.
using System;

namespace UnityEngine
{
    /// <summary>Axis-aligned box held as centre and half-size, as Unity holds it.</summary>
    [Serializable]
    public struct Bounds
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 center
        {
            get => m_Center;
            set => m_Center = value;
        }

        public Vector3 size
        {
            get => m_Extents * 2f;
            set => m_Extents = value * 0.5f;
        }

        /// <summary>Grows the box just enough to hold the point.</summary>
        public void Encapsulate(Vector3 point)
        {
            var min = Vector3.Min(m_Center - m_Extents, point);
            var max = Vector3.Max(m_Center + m_Extents, point);
            m_Extents = (max - min) * 0.5f;
            m_Center = min + m_Extents;
        }
    }
}
