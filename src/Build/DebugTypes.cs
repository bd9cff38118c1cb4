using UnityEngine;

namespace Scaffold.Build {
    /// <summary>
    /// The single-value counterpart of DebugFlags; numbers do not match its bits.
    /// </summary>
    public enum DebugTypes : int {
        /// <summary>
        /// Represents the Everything tier (base).
        /// <para/>
        /// This exists only as a fallback; it indicates no valid tier was 
        /// detected or some other build configuration error has occurred.
        /// </summary>
        Unknown = 0,

        Debug,
        Release,
    };
}
