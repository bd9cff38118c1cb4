using UnityEngine;

namespace Scaffold
{
    [AddComponentMenu("Scaffold/Misc/Disable On Start")]
    internal sealed class DisableOnStart : MonoBehaviour
    {
        /// <summary>
        /// Start runs only while playing; the guard repeats that condition explicitly.
        /// </summary>
        private void Start()
        {
            // Make sure the game object is SetActive(false)ed only during play.
            if (Application.isPlaying)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
