/*
 * Empty component whose SelectionBase attribute makes the editor pick this object when a child is
 * clicked in the scene view.
 */
using UnityEngine;

namespace Scaffold
{
    [AddComponentMenu("Scaffold/Misc/Selection Base")]
    [DisallowMultipleComponent]
    [SelectionBase]
    public sealed class SelectionBase : MonoBehaviour
    {
    }
}
