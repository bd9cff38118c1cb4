using Scaffold;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Scaffold
{
    public static class AudioHelper
    {
        #region Gain Conversions
            /// <summary>
            /// Converts a linear gain value to a decibel gain value.
            /// </summary>
            public static float LinearToDb(float linear)
            {
                // Log of zero or a negative is undefined, so 0.0001 and below clamp to -80, where
                // 20*log10(0.0001) = -80 meets the floor.
                return linear >= 0.0001f ?
                    Mathf.Log10(linear) * 20 :
                    -80;
            }

            /// <summary>
            /// Converts a decibel gain value to a linear gain value.
            /// </summary>
            public static float DbToLinear(float db)
            {
                // Inverse of LinearToDb above the floor, e.g. -20 gives 0.1.
                return Mathf.Pow(10, db / 20);
            }

            /// <summary>
            /// Converts a linear gain value to a base-100 logarithmic gain value.
            /// </summary>
            public static float LinearToMb(float linear)
            {
                // Anything below 0.0001 returns -10000; at 0.01 the result is -20.
                return linear >= 0.0001f ?
                    Mathf.Log(linear, 100f) * 20 :
                    -10000;
            }

            /// <summary>
            /// Converts a base-100 logarithmic gain value to a linear gain value.
            /// </summary>
            public static float MbToLinear(float mb)
            {
                // Inverse of LinearToMb above its floor, e.g. -20 gives 0.01.
                return Mathf.Pow(100, mb / 20);
            }            
        #endregion
        
    }
}
