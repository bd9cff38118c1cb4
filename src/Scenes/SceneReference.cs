/*
 * Holds a serialized scene path and scene ID, plus four flag masks that limit the platform, debug,
 * build and vendor setups in which the scene is allowed. IsAllowed joins four checks, and each one
 * compares its mask with the current value reported by VersionManager. Identity rests on the path
 * alone: Equals, GetHashCode and the == and != operators all compare Path. ToString and the
 * implicit string conversion give the SceneID instead. A reference whose path is null or empty
 * counts as invalid and prints as "<invalid>".
 */
using System;
using Scaffold.Build;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Scaffold.Scenes
{
    [Serializable]
    public class SceneReference : ISerializationCallbackReceiver, IEquatable<SceneReference>
    {
        /// <summary>
        /// The path decides validity, equality, the hash code and which loaded scene Scene finds.
        /// </summary>
        [SerializeField]
        string m_Path;

        /// <summary>
        /// The scene ID is read only to build the string form; it plays no part in equality.
        /// </summary>
        [SerializeField]
        string m_SceneID;

        public void OnBeforeSerialize() { }
        public void OnAfterDeserialize() { }

        /// <summary>
        /// Every mask starts at All, so a new reference is allowed everywhere until a mask is
        /// narrowed.
        /// </summary>
        [EnumFlagsConstrained]
        [SerializeField]
        PlatformFlags m_AllowedPlatforms = PlatformFlags.All;

        [EnumFlagsConstrained]
        [SerializeField]
        DebugFlags m_AllowedDebugs = DebugFlags.All;

        [EnumFlagsConstrained]
        [SerializeField]
        BuildFlags m_AllowedBuilds = BuildFlags.All;

        [EnumFlagsConstrained]
        [SerializeField]
        VendorFlags m_AllowedVendors = VendorFlags.All;
        
        public bool IsValid => !string.IsNullOrEmpty(m_Path);
        
        public string Path => m_Path;
        public string SceneID => m_SceneID;
        
        /// <summary>
        /// The scene is looked up by path on every access, with no caching, so IsLoaded shows the
        /// scene manager's state at that moment.
        /// </summary>
        public Scene Scene => UnityEngine.SceneManagement.SceneManager.GetSceneByPath(Path);

        public bool IsLoaded => Scene.isLoaded;
        
        /// <summary>
        /// The &amp;&amp; chain stops at the first check that fails, so one mask that rejects the
        /// current setup is enough to disallow the scene.
        /// </summary>
        public bool IsAllowed => IsPlatformTypeAllowed
                                 && IsDebugTypeAllowed
                                 && IsBuildTypeAllowed
                                 && IsVendorTypeAllowed;

        public bool IsPlatformTypeAllowed
        {
            get
            {
                // A mask of zero allows nothing, not even the Unknown platform.
                if (m_AllowedPlatforms == 0)
                    return false;

                // HasFlag(All) is true only when the mask holds every bit of All, so a mask that
                // holds all of the values by other means also passes here.
                if (m_AllowedPlatforms.HasFlag(PlatformFlags.All))
                    return true;

                // Example: with a mask of Windows|Linux, a Linux run gives true and a MacOS run
                // gives false; a PlatformTypes value not listed below falls to false.
                return VersionManager.PlatformType switch
                {
                    PlatformTypes.Unknown => m_AllowedPlatforms.HasFlag(PlatformFlags.Unknown),
                    PlatformTypes.Windows => m_AllowedPlatforms.HasFlag(PlatformFlags.Windows),
                    PlatformTypes.MacOS => m_AllowedPlatforms.HasFlag(PlatformFlags.MacOS),
                    PlatformTypes.Linux => m_AllowedPlatforms.HasFlag(PlatformFlags.Linux),
                    PlatformTypes.iOS => m_AllowedPlatforms.HasFlag(PlatformFlags.iOS),
                    PlatformTypes.Android => m_AllowedPlatforms.HasFlag(PlatformFlags.Android),
                    PlatformTypes.Switch => m_AllowedPlatforms.HasFlag(PlatformFlags.Switch),
                    PlatformTypes.Xbox => m_AllowedPlatforms.HasFlag(PlatformFlags.Xbox),
                    PlatformTypes.Playstation => m_AllowedPlatforms.HasFlag(PlatformFlags.Playstation),
                    _ => false
                };
            }
        }

        public bool IsDebugTypeAllowed
        {
            get
            {
                if (m_AllowedDebugs == 0)
                    return false;

                if (m_AllowedDebugs.HasFlag(DebugFlags.All))
                    return true;

                // The same rule applies here: only the flag that matches the current debug type is
                // tested.
                return VersionManager.DebugType switch
                {
                    DebugTypes.Unknown => m_AllowedDebugs.HasFlag(DebugFlags.Unknown),
                    DebugTypes.Debug => m_AllowedDebugs.HasFlag(DebugFlags.Debug),
                    DebugTypes.Release => m_AllowedDebugs.HasFlag(DebugFlags.Release),
                    _ => false
                };
            }
        }

        public bool IsBuildTypeAllowed
        {
            get
            {
                if (m_AllowedBuilds == 0)
                    return false;

                if (m_AllowedBuilds.HasFlag(BuildFlags.All))
                    return true;


                // The current build type chooses which single flag is tested; Full is allowed only
                // when the Full bit is set.
                return VersionManager.BuildType switch
                {
                    BuildTypes.Unknown => m_AllowedBuilds.HasFlag(BuildFlags.Unknown),
                    BuildTypes.Full => m_AllowedBuilds.HasFlag(BuildFlags.Full),
                    BuildTypes.Demo => m_AllowedBuilds.HasFlag(BuildFlags.Demo),
                    BuildTypes.Kiosk => m_AllowedBuilds.HasFlag(BuildFlags.Kiosk),
                    _ => false
                };
            }
        }

        public bool IsVendorTypeAllowed
        {
            get
            {
                if (m_AllowedVendors == 0)
                    return false;

                if (m_AllowedVendors.HasFlag(VendorFlags.All))
                    return true;

                // A store that is not listed, or whose flag is missing from the mask, makes this
                // check false.
                return VersionManager.VendorType switch
                {
                    VendorTypes.Unknown => m_AllowedVendors.HasFlag(VendorFlags.Unknown),
                    VendorTypes.Generic => m_AllowedVendors.HasFlag(VendorFlags.Generic),
                    VendorTypes.Steam => m_AllowedVendors.HasFlag(VendorFlags.Steam),
                    VendorTypes.GOG => m_AllowedVendors.HasFlag(VendorFlags.GOG),
                    VendorTypes.EpicGamesStore => m_AllowedVendors.HasFlag(VendorFlags.EpicGamesStore),
                    VendorTypes.NintendoEShop => m_AllowedVendors.HasFlag(VendorFlags.NintendoEShop),
                    VendorTypes.MicrosoftStore => m_AllowedVendors.HasFlag(VendorFlags.MicrosoftStore),
                    VendorTypes.PlaystationStore => m_AllowedVendors.HasFlag(VendorFlags.PlaystationStore),
                    VendorTypes.AppleGameCenter => m_AllowedVendors.HasFlag(VendorFlags.AppleGameCenter),
                    VendorTypes.AppleArcade => m_AllowedVendors.HasFlag(VendorFlags.AppleArcade),
                    VendorTypes.GooglePlayStore => m_AllowedVendors.HasFlag(VendorFlags.GooglePlayStore),
                    _ => false
                };
            }
        }
        
        /// <summary>
        /// Converting to string gives the scene ID, not the path, so a string built from this value
        /// cannot be used for path lookups.
        /// </summary>
        public static implicit operator string(SceneReference sceneReference)
        {
            return sceneReference.ToString();
        }

        public override string ToString()
        {
            return IsValid ? SceneID : "<invalid>";
        }

        public bool Equals(SceneReference other)
        {
            if (other == null)
                return false;
            
            if (ReferenceEquals(this, other))
                return true;

            // Two references with the same path but different scene IDs are equal. A null path and
            // an empty path are both invalid, yet they are not equal.
            return Path == other.Path;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            
            if (ReferenceEquals(this, obj))
                return true;

            // The exact runtime type must match, so an instance of a derived type never equals a
            // base instance.
            if (obj.GetType() != this.GetType())
                return false;
            
            return Equals((SceneReference) obj);
        }

        public override int GetHashCode()
        {
            var path = Path;
            // A null path hashes to 0, and any other path uses the string hash, which keeps the
            // hash in step with path equality.
            return path == null ? 0 : path.GetHashCode();
        }

        public static bool operator == (SceneReference left, SceneReference right)
        {
            // The static object.Equals handles null on either side first, then calls the
            // Equals(object) override.
            return Equals(left, right);
        }

        public static bool operator != (SceneReference left, SceneReference right)
        {
            return !Equals(left, right);
        }
    }
}
