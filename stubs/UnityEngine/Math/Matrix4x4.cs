// Stand-in for the Unity engine, not the engine: UnityEngine.Matrix4x4, affine transforms.
using System;

namespace UnityEngine
{
    /// <summary>4x4 matrix; mRC is row R, column C, and points are column vectors.</summary>
    [Serializable]
    public struct Matrix4x4
    {
        public float m00, m10, m20, m30;
        public float m01, m11, m21, m31;
        public float m02, m12, m22, m32;
        public float m03, m13, m23, m33;

        /// <summary>Transforms a point by the rotation, scale and translation rows, ignoring projection.</summary>
        public Vector3 MultiplyPoint3x4(Vector3 p) => new Vector3(
            m00 * p.x + m01 * p.y + m02 * p.z + m03,
            m10 * p.x + m11 * p.y + m12 * p.z + m13,
            m20 * p.x + m21 * p.y + m22 * p.z + m23);
    }
}
