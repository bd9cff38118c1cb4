// Stand-in for the Unity engine, not the engine: UnityEngine.Vector2Int, a 2D vector of ints.
using System;

namespace UnityEngine
{
    /// <summary>Two ints, e.g. a screen resolution.</summary>
    [Serializable]
    public struct Vector2Int : IEquatable<Vector2Int>
    {
        public int x;
        public int y;

        public Vector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2Int zero => new Vector2Int(0, 0);

        public bool Equals(Vector2Int other) => x == other.x && y == other.y;

        public override bool Equals(object other) => other is Vector2Int v && Equals(v);

        public override int GetHashCode() => HashCode.Combine(x, y);

        public override string ToString() => $"({x}, {y})";
    }
}
