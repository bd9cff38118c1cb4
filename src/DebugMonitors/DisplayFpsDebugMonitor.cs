/*
 * Reports the state of the display manager service as monitor text. When no IDisplayManager is
 * registered, the result is only an error-coloured message. Otherwise it lists the display mode
 * and current size in green, the remembered full-screen and windowed sizes, the target frame rate
 * and the monitor index.
 */
using System.Text;
using UnityEngine;
using Scaffold.Display;

namespace Scaffold.DebugMonitors
{
    [AddComponentMenu("Scaffold/Debug Monitors/Display Debug Monitor")]
    internal sealed class DisplayFpsDebugMonitor : BaseDebugMonitor
    {
        readonly StringBuilder m_Output = new();

        /// <inheritdoc/>
        public override string Id => "display";

        /// <inheritdoc/>
        public override string Title => "Display";

        /// <inheritdoc/>
        protected override string GetLabel(Config config)
        {
            m_Output.Clear();

            var display = Services.Get<IDisplayManager>();
            if (display == null)
            {
                // Returns before the builder is used, so the error message is the whole label.
                return config.Error("No DisplayManager");
            }

            m_Output.AppendLine(config.Green($"{display.DisplayMode} {display.CurrentSize.x}x{display.CurrentSize.y}"));
            m_Output.Append($"Memorised Full-Screen: {display.FullScreenSize.x}x{display.FullScreenSize.y}");
            // An empty string still lets AppendLine end the line. An unsupported mode produces,
            // for example, "Memorised Windowed: 1280x720 (Disabled)".
            m_Output.AppendLine(display.SupportsFullScreen ? "" : " (Disabled)");
            m_Output.Append($"Memorised Windowed: {display.WindowedSize.x}x{display.WindowedSize.y}");
            m_Output.AppendLine(display.SupportsWindowed ? "" : " (Disabled)");
            m_Output.AppendLine($"TargetFps: {display.TargetFps}");
            m_Output.AppendLine($"Monitor: {display.MonitorId} of {display.NumMonitors}");

            return m_Output.ToString();
        }
    }
}
