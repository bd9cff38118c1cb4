/*
 * Static read-only facade over the ApplicationVersion asset, which is loaded from Resources before
 * the first scene loads, plus fixed platform, debug, build and vendor answers. When
 * ms_Version.Ref() gives null, the version numbers fall back to -1, IsBuild to false, BuildID to
 * null and BuildTime to DateTime.MinValue, so with no asset Version reads "-1.-1.-1". Each Is flag
 * compares one of the fixed type properties against a single enum member, so changing a fixed
 * value changes which flag is true.
 */
using UnityEngine;

namespace Scaffold.Build
{
    public static class VersionManager
    {
        private static ApplicationVersion ms_Version;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void Initialise()
        {
            // Resources.Load returns null when no asset named ApplicationVersion exists under a
            // Resources folder, which leaves every getter on its fallback.
            ms_Version = Resources.Load<ApplicationVersion>("ApplicationVersion");

            // The build id is appended only when a build time was stamped; otherwise an empty
            // string follows the version.
            UnityEngine.Debug.Log("Version: " + Version + " " + (IsBuild ? BuildID : ""));
        }

        public static string Version => $"{Major}.{Minor}.{Changeset}";

        public static int Major => ms_Version.Ref()?.Major ?? -1;

        public static int Minor => ms_Version.Ref()?.Minor ?? -1;

        public static int Changeset => ms_Version.Ref()?.Changeset ?? -1;

        public static bool IsBuild => ms_Version.Ref()?.HasBuildTime ?? false;

        public static string BuildID => ms_Version.Ref()?.BuildId;

        public static System.DateTime BuildTime => ms_Version.Ref()?.BuildTime ?? System.DateTime.MinValue;

        /// <summary>
        /// Returns a fixed value, so of the platform checks below only IsWindows is true.
        /// </summary>
        public static PlatformTypes PlatformType => PlatformTypes.Windows;

        public static bool IsWindows => PlatformType == PlatformTypes.Windows;

        public static bool IsMacOS => PlatformType == PlatformTypes.MacOS;

        public static bool IsLinux => PlatformType == PlatformTypes.Linux;

        public static bool IsiOS => PlatformType == PlatformTypes.iOS;

        public static bool IsAndroid => PlatformType == PlatformTypes.Android;

        public static bool IsSwitch => PlatformType == PlatformTypes.Switch;

        public static bool IsXbox => PlatformType == PlatformTypes.Xbox;

        public static bool IsPlaystation => PlatformType == PlatformTypes.Playstation;

        public static DebugTypes DebugType => DebugTypes.Release;

        public static bool IsRelease => DebugType == DebugTypes.Release;

        public static bool IsDebug => DebugType == DebugTypes.Debug;

        public static BuildTypes BuildType => BuildTypes.Full;

        public static bool IsFull => BuildType == BuildTypes.Full;

        public static bool IsDemo => BuildType == BuildTypes.Demo;

        public static bool IsKiosk => BuildType == BuildTypes.Kiosk;

        /// <summary>
        /// Fixed at GOG, so IsGoG is the only vendor check that returns true.
        /// </summary>
        public static VendorTypes VendorType => VendorTypes.GOG;

        public static bool IsGeneric => VendorType == VendorTypes.Generic;

        public static bool IsSteam => VendorType == VendorTypes.Steam;

        public static bool IsGoG => VendorType == VendorTypes.GOG;

        public static bool IsEpic => VendorType == VendorTypes.EpicGamesStore;

        public static bool IsNintendoEshop => VendorType == VendorTypes.NintendoEShop;

        public static bool IsMicrosoftStore => VendorType == VendorTypes.MicrosoftStore;

        public static bool IsPlaystationStore => VendorType == VendorTypes.PlaystationStore;

        public static bool IsGooglePlayStore => VendorType == VendorTypes.GooglePlayStore;

        public static bool IsAppleGameCenter => VendorType == VendorTypes.AppleGameCenter;

        public static bool IsAppleArcade => VendorType == VendorTypes.AppleArcade;
    }
}
