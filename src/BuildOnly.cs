/*
 * Destroys its game object when play mode runs inside the editor, so the object only stays in
 * built players; order -1000 is given to the attribute.
 */
using UnityEngine;

namespace Scaffold
{
    [ScriptExecutionOrder(-1000)]
    [AddComponentMenu("Scaffold/Misc/Build Only")]
    internal sealed class BuildOnly : MonoBehaviour
    {
        private void Awake()
        {
            if (Application.isPlaying && Application.isEditor)
            {
                Destroy(gameObject);
            }
        }
    }
}
