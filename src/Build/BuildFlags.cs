using System;
using UnityEngine;

namespace Scaffold.Build {
    /// <summary>
    /// The values are bit masks, so a single field can hold several build tiers, for example Full |
    /// Demo.
    /// </summary>
    [Serializable]
    [Flags]
    public enum BuildFlags : int {
        None    = 0, // 00000000
        
        /// <summary>
        /// Represents the Everything tier (base).
        /// <para/>
        /// This exists only as a fallback; it indicates no valid tier was 
        /// detected or some other build configuration error has occurred.
        /// </summary>
        Unknown = 1 << 0, // 10000000

        Full    = 1 << 1,
        Demo    = 1 << 2,
        Kiosk   = 1 << 3,

        /// <summary>
        /// Includes Unknown as well as every real tier.
        /// </summary>
        All     = (Unknown | Full | Demo | Kiosk)
    };
}
