/*
 * In Start, marks its whole game object so Unity keeps it alive when a new scene loads.
 */
using UnityEngine;

namespace Scaffold
{
    [AddComponentMenu("Scaffold/Misc/Don't Destroy On Load")]
    internal sealed class DontDestroyOnLoad : MonoBehaviour
    {
        private void Start()
        {
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
        }
    }
}
