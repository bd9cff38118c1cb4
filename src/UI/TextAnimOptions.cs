/*
 * Combinable bit flags selecting COLOR, POSROT, both or neither.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Scaffold.UI
{
    [System.Flags]
    public enum TextAnimOptions
    {
        NONE = 0b000,
        COLOR = 0b001,
        POSROT = 0b010,
        /// <summary>
        /// Sets every bit, so it includes COLOR, POSROT and any other bit.
        /// </summary>
        ALL = ~0
    }
}
