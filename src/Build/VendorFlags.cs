using System;
using UnityEngine;

namespace Scaffold.Build {
    /// <summary>
    /// The group members Desktop, Console and Mobile each combine several store bits; Generic
    /// belongs to no group.
    /// </summary>
    [Serializable]
    [Flags]
    public enum VendorFlags : int {
        None = 0, // 00000000000

        /// <summary>
        /// Represents the Everything tier (base).
        /// <para/>
        /// This exists only as a fallback; it indicates no valid tier was 
        /// detected or some other build configuration error has occurred.
        /// </summary>
        Unknown         = 1 << 0, // 10000000000

        Generic         = 1 << 1,

        Steam           = 1 << 2,
        GOG             = 1 << 3,
        EpicGamesStore  = 1 << 4,
        Desktop         = (Steam | GOG | EpicGamesStore),

        NintendoEShop   = 1 << 5,
        MicrosoftStore  = 1 << 6,
        PlaystationStore= 1 << 7,
        Console         = (NintendoEShop | MicrosoftStore | PlaystationStore),

        GooglePlayStore = 1 << 8,
        AppleGameCenter = 1 << 9,
        AppleArcade     = 1 << 10,
        Mobile          = (GooglePlayStore | AppleGameCenter | AppleArcade),

        /// <summary>
        /// Covers every store bit plus Unknown and Generic.
        /// </summary>
        All             = (Unknown | Generic | Desktop | Mobile | Console)
    };
}
