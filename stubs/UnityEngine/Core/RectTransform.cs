// Stand-in for the Unity engine, not the engine: RectTransform, which replaces a game object's
// Transform when added (no layout is computed).
namespace UnityEngine
{
    public class RectTransform : Transform
    {
    }
}
