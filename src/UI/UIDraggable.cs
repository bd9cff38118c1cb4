using UnityEngine;

namespace Scaffold.UI
{
    /// <summary>
    /// Marks a widget that can be dragged; UIComponent finds and caches it with the other parts.
    /// </summary>
    public class UIDraggable : MonoBehaviour
    {
    }
}
