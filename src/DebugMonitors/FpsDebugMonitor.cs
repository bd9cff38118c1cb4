/*
 * Builds the frames-per-second label for a debug monitor. It reads the current rate from the
 * display manager service, then joins a vsync prefix, the rounded rate and a target-rate suffix.
 * When no display manager is registered, it returns an error label instead. For example,
 * vSyncCount 1, Fps 59.7 and targetFrameRate 60 give "V", then "60" passed through config.Largest,
 * then "/60".
 */
using Scaffold.Display;
using UnityEngine;

namespace Scaffold.DebugMonitors
{
    [AddComponentMenu("Scaffold/Debug Monitors/Fps Debug Monitor")]
    internal sealed class FpsDebugMonitor : BaseDebugMonitor
    {
        #region ADebugMonitor Implementation
        public override string Id => "fps";
        public override string Title => "Fps";

        protected override string GetLabel(Config config)
        {
            var displayManager = Services.Get<IDisplayManager>(false);
            // The service is looked up on every label request, so a missing manager gives an error
            // label rather than an exception.
            if (displayManager == null)
            {
                return config.Error("No DisplayManager");
            }

            var fps = GetFps(displayManager, config);
            var vsync = GetVsync(config);
            var target = GetTarget(config);

            return $"{vsync}{fps}{target}";
        }
        #endregion // ADebugMonitor Implementation

        #region Helpers
        private static string GetFps(IDisplayManager displayManager, Config config)
        {
            // The ":0" format rounds to a whole number, so 59.7 shows as 60.
            return config.Largest($"{displayManager.Fps:0}");
        }

        private static string GetVsync(Config config)
        {
            // A count of 0 means vsync is off, so there is no prefix. A count of 1 shows "V", and
            // higher counts such as 2 show "2V".
            return QualitySettings.vSyncCount switch
            {
                0 => "",
                1 => "V",
                _ => $"{QualitySettings.vSyncCount}V"
            };
        }

        private static string GetTarget(Config config)
        {
            // Unity reports -1 when no explicit target frame rate is set, so the suffix is left
            // out.
            if (Application.targetFrameRate == -1)
            {
                return "";
            }

            return $"/{Application.targetFrameRate}";
        }
        #endregion // Helpers
    }
}
