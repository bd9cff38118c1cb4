using System;
using UnityEngine;

namespace Scaffold.Build {
    /// <summary>
    /// A bit mask. Desktop, Mobile and Console are groups, so testing against a group matches any
    /// platform in it.
    /// </summary>
    [Serializable]
    [Flags]
    public enum PlatformFlags : int {
        None = 0, // 000000000

        /// <summary>
        /// Represents the Everything tier (base).
        /// <para/>
        /// This exists only as a fallback; it indicates no valid tier was 
        /// detected or some other build configuration error has occurred.
        /// </summary>
        Unknown     = 1 << 0, // 100000000

        Windows     = 1 << 1,
        MacOS       = 1 << 2,
        Linux       = 1 << 3,
        Desktop     = (Windows | MacOS | Linux),

        iOS         = 1 << 4,
        Android     = 1 << 5,
        Mobile      = (iOS | Android),

        Switch      = 1 << 6,
        Xbox        = 1 << 7,
        Playstation = 1 << 8,
        Console     = (Switch | Xbox | Playstation),

        /// <summary>
        /// Also includes Unknown, so All matches even when no platform was detected.
        /// </summary>
        All         = (Unknown | Desktop | Mobile | Console)
    };
}
