/*
 * Shows the last ten log entries, oldest first, each with its time to two decimals. On left-side
 * locations the time comes before the message, and on right-side locations it comes after.
 */
using System.Text;
using Scaffold.Debug;
using UnityEngine;

namespace Scaffold.DebugMonitors
{
    [AddComponentMenu("Scaffold/Debug Monitors/Log Debug Monitor")]
    internal sealed class LogDebugMonitor : BaseDebugMonitor
    {
        public override string Id => "log";
        public override string Title => "Log";

        protected override string GetLabel(Config config)
        {
            // The builder is reused across calls, so clearing it first stops earlier output from
            // piling up.
            m_Output.Clear();

            const int max = 10;
            var end = LogEntries.Count;
            // With 25 entries, start is 15, so indices 15 to 24 are shown. With 4 entries, start
            // clamps to 0.
            var start = Mathf.Max(0, end - max);
            for (var i = start; i < end; i++)
            {
                var entry = LogEntries.Get(i);
                var time = config.Blue($"[{entry.Time:F2}]");
                // A location outside these four cases adds no line for the entry.
                switch (config.Location)
                {
                    case Locations.TopLeft:
                    case Locations.BottomLeft:
                        m_Output.AppendLine($"{time} {entry.Message}");
                        break;

                    case Locations.TopRight:
                    case Locations.BottomRight:
                        m_Output.AppendLine($"{entry.Message} {time}");
                        break;
                }
            }

            return m_Output.ToString();
        }

        private readonly StringBuilder m_Output = new StringBuilder();
    }
}
