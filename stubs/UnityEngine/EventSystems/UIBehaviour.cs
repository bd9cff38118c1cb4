// Stand-in for the Unity engine, not the engine: UnityEngine.EventSystems.UIBehaviour (UGUI).
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Base of the UI components; subclasses override the enable messages as in UGUI.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }
    }
}
