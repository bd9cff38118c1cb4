using UnityEngine;

namespace Scaffold.Build {
    /// <summary>
    /// A single store, numbered in declaration order, so inserting a member shifts the numbers
    /// stored after it. InspectorName changes only the label shown in the editor.
    /// </summary>
    public enum VendorTypes : int {
        /// <summary>
        /// Represents the Everything tier (base).
        /// <para/>
        /// This exists only as a fallback; it indicates no valid tier was 
        /// detected or some other build configuration error has occurred.
        /// </summary>
        Unknown = 0,

        Generic,
        Steam,

        [InspectorName("GOG")]
        GOG,
        
        EpicGamesStore,

        [InspectorName("Nintendo eShop")]
        NintendoEShop,
        
        MicrosoftStore,
        PlaystationStore,
        
        GooglePlayStore,
        AppleGameCenter,
        AppleArcade,
    };
}
