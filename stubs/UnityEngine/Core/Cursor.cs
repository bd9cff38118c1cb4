// Stand-in for the Unity engine, not the engine: Cursor, the pointer's visibility, lock and image
// (nothing is drawn).
namespace UnityEngine
{
    public enum CursorLockMode
    {
        None, Locked, Confined
    }

    public enum CursorMode
    {
        Auto, ForceSoftware
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        public static CursorLockMode lockState { get; set; }

        /// <summary>
        /// Nothing is drawn, so the image is not kept.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
        }
    }
}
