using System;
using UnityEngine;

namespace Scaffold.Build {
    /// <summary>
    /// A bit mask, so one value can match debug builds, release builds or both.
    /// </summary>
    [Serializable]
    [Flags]
    public enum DebugFlags : int {
        None    = 0, // 00000000
        
        /// <summary>
        /// Represents the Everything tier (base).
        /// <para/>
        /// This exists only as a fallback; it indicates no valid tier was 
        /// detected or some other build configuration error has occurred.
        /// </summary>
        Unknown = 1 << 0, // 10000000

        Debug   = 1 << 1,
        Release = 1 << 2,

        /// <summary>
        /// Covers Unknown, Debug and Release.
        /// </summary>
        All     = (Unknown | Debug | Release)
    };
}
