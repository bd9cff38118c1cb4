// Stand-in for the Unity engine, not the engine: Material, a shader's settings (nothing is drawn).
namespace UnityEngine
{
    public class Material : Object
    {
    }
}
