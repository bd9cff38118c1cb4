/*
 * Removes its own component instance immediately when it wakes in play.
 */
using UnityEngine;

namespace Scaffold
{
    [AddComponentMenu("Scaffold/Misc/Note")]
    internal sealed class Note : MonoBehaviour
    {
        private void Awake()
        {
            DestroyImmediate(this);
        }
    }
}
