using UnityEngine;

namespace Scaffold.Build {
    /// <summary>
    /// One platform per value, numbered 0–8 in order; these numbers do not match the bits in
    /// PlatformFlags.
    /// </summary>
    public enum PlatformTypes : int {
        /// <summary>
        /// Represents the Everything tier (base).
        /// <para/>
        /// This exists only as a fallback; it indicates no valid tier was 
        /// detected or some other build configuration error has occurred.
        /// </summary>
        Unknown = 0,

        Windows,
        MacOS,
        Linux,

        iOS,
        Android,

        Switch,
        Xbox,
        Playstation,
    };
}
