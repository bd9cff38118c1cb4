/*
 * Fills three text labels once in Start: the version string, the build ID, and a compact
 * configuration code. The code is built from platform, vendor, debug and build type suffixes. Each
 * suffix maps an enum value to a short string, with "?" for values it does not recognise.
 */
using TMPro;
using UnityEngine;

namespace Scaffold.Build
{
    public class VersionVM : MonoBehaviour
    {
        [SerializeField] private TMP_Text m_VersionLabel;
        [SerializeField] private TMP_Text m_BuildLabel;
        [SerializeField] private TMP_Text m_ConfigLabel;

        protected void Start()
        {
            var version = VersionManager.Version;
            var platform = GetPlatformSuffix();
            var vendor = GetVendorSuffix();
            var debug = GetDebugSuffix();
            var build = GetBuildSuffix();
            var editor = GetEditorSuffix();

            var buildLabel = VersionManager.BuildID;
            // For example, Windows, Steam, Debug and Demo give "WS DEBUG DEMO", while Linux with a
            // generic vendor, a release build and a full build gives just "L".
            var configLabel = platform + vendor + debug + build + editor;

            // Labels that Ref() resolves to null are skipped, so any subset of the three can be
            // wired.
            m_VersionLabel.Ref()?.SetText(version);
            m_BuildLabel.Ref()?.SetText(buildLabel);
            m_ConfigLabel.Ref()?.SetText(configLabel);
        }

        private string GetPlatformSuffix()
        {
            return VersionManager.PlatformType switch
            {
                PlatformTypes.Windows => "W",
                PlatformTypes.MacOS => "M",
                PlatformTypes.Linux => "L",
                PlatformTypes.iOS => "I",
                PlatformTypes.Android => "A",
                PlatformTypes.Switch => "S",
                PlatformTypes.Xbox => "X",
                PlatformTypes.Playstation => "P",
                _ => "?",
            };
        }

        private string GetVendorSuffix()
        {
            // Generic adds no letter, so unbranded builds keep a one-letter platform code.
            return VersionManager.VendorType switch
            {
                VendorTypes.Generic => "",
                VendorTypes.Steam => "S",
                VendorTypes.GOG => "G",
                VendorTypes.EpicGamesStore => "E",
                VendorTypes.NintendoEShop => "N",
                VendorTypes.MicrosoftStore => "M",
                VendorTypes.PlaystationStore => "P",
                VendorTypes.GooglePlayStore => "G",
                VendorTypes.AppleGameCenter => "A",
                VendorTypes.AppleArcade => "R",
                _ => "?",
            };
        }

        private string GetDebugSuffix()
        {
            // Suffixes after the vendor start with a space so they read as separate words.
            return VersionManager.DebugType switch
            {
                DebugTypes.Debug => " DEBUG",
                DebugTypes.Release => "",
                _ => " ?",
            };
        }

        private string GetBuildSuffix()
        {
            return VersionManager.BuildType switch
            {
                BuildTypes.Full => "",
                BuildTypes.Demo => " DEMO",
                BuildTypes.Kiosk => " KIOSK",
                _ => " ?",
            };
        }

        private string GetEditorSuffix()
        {
            // No editor marker is added; this suffix is always empty.
            return "";
        }
    }
}
