/*
 * Declares an empty MonoBehaviour with no fields and no behaviour of its own.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Scaffold.Audio
{
    public class SfxMixerTool : MonoBehaviour
    {
    }
}
