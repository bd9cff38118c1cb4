/*
 * Lists each watch as its bold label followed by its value, one per line. When Watches.All yields
 * nothing, it shows a single red "No Watches" line instead.
 */
using System.Text;
using Scaffold.Debug;
using UnityEngine;

namespace Scaffold.DebugMonitors
{
    [AddComponentMenu("Scaffold/Debug Monitors/Watches Debug Monitor")]
    internal sealed class WatchesDebugMonitor : BaseDebugMonitor
    {
        public override string Id => "watches";
        public override string Title => "Watches";
        protected override string GetLabel(Config config)
        {
            m_Output.Clear();
            // Counting inside the loop means All is enumerated only once, with no separate
            // emptiness check.
            var watchCount = 0;
            foreach (var watch in Watches.All)
            {
                watchCount++;
                m_Output.Append(config.Bold($"{watch.Label}"));
                m_Output.Append($": {watch.Value}");
                m_Output.AppendLine();
            }

            if (watchCount == 0)
            {
                m_Output.AppendLine(config.Red("No Watches"));
            }

            return m_Output.ToString();
        }

        private readonly StringBuilder m_Output = new StringBuilder();
    }
}
