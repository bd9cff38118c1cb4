/*
 * Component listed under Scaffold/Misc whose callbacks, through ExecuteAlways, run in edit mode as
 * well as in play mode.
 */
using UnityEngine;

namespace Scaffold
{
    [ExecuteAlways]
    [AddComponentMenu("Scaffold/Misc/Disable Picking")]
    internal sealed class DisablePicking : MonoBehaviour
    {
        private void Start()
        {
        }
    }
}
