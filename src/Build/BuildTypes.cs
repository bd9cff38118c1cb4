using UnityEngine;

namespace Scaffold.Build {
    /// <summary>
    /// The single-value counterpart of BuildFlags. Numbers run 0–3, not powers of two, so values
    /// cannot be cast between the two enums.
    /// </summary>
    public enum BuildTypes : int {
        /// <summary>
        /// Represents the Everything tier (base).
        /// <para/>
        /// This exists only as a fallback; it indicates no valid tier was 
        /// detected or some other build configuration error has occurred.
        /// </summary>
        Unknown = 0,

        Full,
        Demo,
        Kiosk,
    };
}
