/*
 * Builds the text of an input debug panel from the IInputManager service. It shows the enabled
 * state, layer, scheme, cursor visibility and last input time, then each active action map with
 * optional phase-coloured actions, then each blocked map. The config argument supplies all colour
 * and size formatting.
 */
using System.Text;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Scaffold.Input
{
    [AddComponentMenu("Scaffold/Debug Monitors/Input Debug Monitor")]
    internal sealed class InputDebugMonitor : DebugMonitors.BaseDebugMonitor
    {
        public override string Id => "input";
        public override string Title => "Input";

        [SerializeField] private bool m_ShowActions = true;

        /// <summary>
        /// Reused across calls to avoid a new builder each time. GetLabel clears it first, so its
        /// contents only last until the next call.
        /// </summary>
        private readonly StringBuilder m_Output = new StringBuilder();

        protected override string GetLabel(DebugMonitors.Config config)
        {
            m_Output.Clear();

            var im = Services.Get<IInputManager>();
            // With no manager registered, the label is just this error line and nothing else is
            // built.
            if (im is null) { return config.Error("No input manager"); }

            m_Output.AppendLine(im.IsEnabled ? config.Success("Enabled") : config.Error("Disabled"));
            // A null result from Ref() shows an error-formatted None instead of a name.
            m_Output.Append("Layer: ").AppendLine(im.Layer.Ref()?.name ?? config.Error("None"));
            m_Output.Append("Scheme: ").AppendLine(im.Scheme.GetName());
            m_Output.Append("Cursor: ").AppendLine(im.IsMouseVisible ? config.Success("Visible") : config.Error("Hidden"));
            // The gap is measured against unscaled time, so a paused timeScale doesn't stall it.
            // For example, last input 12.0 at time 15.5 prints "12.0 (3.5 ago)".
            m_Output.Append("Last Input: ").Append($"{im.LastInputTime:F1}").Append($" ({Time.unscaledTime - im.LastInputTime:F1} ago)");
            m_Output.AppendLine();

            m_Output.AppendLine("Action Maps: ");
            foreach (var actionMap in im.ActiveActionMaps)
            {
                // The map name opens a line that the per-action entries extend. The AppendLine
                // after the loop ends it.
                m_Output.Append(config.Green("  Active: " + actionMap.name));

                if (m_ShowActions)
                {
                    foreach (var action in actionMap.actions)
                    {
                        string actionName = action.name;
                        // Phases not listed here, such as Waiting, keep the plain action name.
                        switch (action.phase)
                        {
                            case InputActionPhase.Disabled: actionName = config.Grey(actionName); break;
                            case InputActionPhase.Started: actionName = config.Yellow(actionName); break;
                            case InputActionPhase.Performed: actionName = config.Green(actionName); break;
                            case InputActionPhase.Canceled: actionName = config.Red(actionName); break;
                        }

                        m_Output.Append(config.Small(" | " + actionName));
                    }
                }

                m_Output.AppendLine();
            }

            foreach (var actionMap in im.BlockedActionMaps)
            {
                m_Output.AppendLine(config.Red("  Blocked: " + actionMap.name));
            }

            m_Output.AppendLine();

            return m_Output.ToString();
        }
    }
}
