// Stand-in for the Unity engine, not the engine: the callbacks around serialisation (nothing here
// serialises scene objects, so nothing calls them).
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }
}
