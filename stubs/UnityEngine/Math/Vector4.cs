// Stand-in for the Unity engine, not the engine: UnityEngine.Vector4, a 4D vector of floats.
using System;

namespace UnityEngine
{
    /// <summary>Four floats, used for packed vertex data and rect edges.</summary>
    [Serializable]
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Vector4 zero => new Vector4(0f, 0f, 0f, 0f);

        public static implicit operator Vector4(Vector2 v) => new Vector4(v.x, v.y, 0f, 0f);
    }
}
