// Stand-in for the Unity engine, not the engine: Sprite, an image asset (nothing is drawn).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
    }
}
