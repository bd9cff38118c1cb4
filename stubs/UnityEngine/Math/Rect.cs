// Stand-in for the Unity engine, not the engine: UnityEngine.Rect, a 2D rectangle.
using System;
using System.Runtime.Serialization;

namespace UnityEngine
{
    /// <summary>Rectangle from its minimum corner (x, y) and its width and height.</summary>
    [Serializable]
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        [IgnoreDataMember] public float xMin => x;
        [IgnoreDataMember] public float yMin => y;
        [IgnoreDataMember] public float xMax => x + width;
        [IgnoreDataMember] public float yMax => y + height;
        [IgnoreDataMember] public Vector2 min => new Vector2(x, y);
        [IgnoreDataMember] public Vector2 max => new Vector2(x + width, y + height);
        [IgnoreDataMember] public Vector2 size => new Vector2(width, height);
        [IgnoreDataMember] public Vector2 center => new Vector2(x + width / 2f, y + height / 2f);
    }
}
