/*
 * Component under Scaffold/Misc that defines no fields or callbacks of its own.
 */
using UnityEngine;

namespace Scaffold
{
    [AddComponentMenu("Scaffold/Misc/Static Flags")]
    internal sealed class StaticFlags : MonoBehaviour
    {
        
    }
}
