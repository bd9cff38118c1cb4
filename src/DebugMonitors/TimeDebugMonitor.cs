/*
 * Shows scaled time, unscaled time and the time scale, each to two decimals, as in "Time: 12.34
 * (15.00) @ 1.00x". The scale is styled as a warning whenever it is not approximately 1, such as
 * 0.50x.
 */
using UnityEngine;

namespace Scaffold.DebugMonitors
{
    [AddComponentMenu("Scaffold/Debug Monitors/Time Debug Monitor")]
    internal sealed class TimeDebugMonitor : BaseDebugMonitor
    {
        #region ADebugMonitor Implementation
        public override string Id => "time";
        public override string Title => "Time";

        protected override string GetLabel(Config config)
        {
            var timeScale = Mathf.Approximately(Time.timeScale, 1f)
                ? $"{Time.timeScale:F2}x"
                : config.Warning($"{Time.timeScale:F2}x");

            var time = config.Green($"{Time.time:F2}");
            var unscaled = $"{Time.unscaledTime:F2}";
            return $"Time: {time} ({unscaled}) @ {timeScale}";
        }
        #endregion // ADebugMonitor Implementation
    }
}
