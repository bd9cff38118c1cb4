// Stand-in for the Unity engine, not the engine: Sprite, an image asset (nothing is drawn).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        /// <summary>
        /// The area of the texture the sprite shows, in pixels.
        /// </summary>
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect = rect };
    }
}
