/*
 * Empty component; DisallowMultipleComponent allows at most one per game object.
 */
using UnityEngine;

namespace Scaffold
{
    [AddComponentMenu("Scaffold/Misc/Root Object")]
    [DisallowMultipleComponent]
    public sealed class RootObject : MonoBehaviour
    {
    }
}
