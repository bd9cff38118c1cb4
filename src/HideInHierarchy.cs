/*
 * Adds the HideInHierarchy flag in Awake and keeps any flags already set, so the object is hidden
 * from the Hierarchy window.
 */
using UnityEngine;

namespace Scaffold
{
    [AddComponentMenu("Scaffold/Misc/Hide In Hierarchy")]
    internal sealed class HideInHierarchy : MonoBehaviour
    {
        private void Awake()
        {
            gameObject.hideFlags |= HideFlags.HideInHierarchy;
        }
    }
}
