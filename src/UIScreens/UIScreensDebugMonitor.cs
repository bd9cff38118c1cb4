/*
 * Builds the text for a debug monitor panel listing the open screens and then the open modals.
 * Each entry is its id followed by its layer id in brackets. The data comes from the screen
 * manager's rebuilt lists, so it shows the state as of the manager's last rebuild.
 */
using System.Linq;
using System.Text;
using Scaffold.DebugMonitors;

namespace Scaffold.UIScreens
{
    internal class UIScreensDebugMonitor : BaseDebugMonitor
    {
        /// <summary>
        /// Reused for each label and cleared first, so no output carries over between calls.
        /// </summary>
        private readonly StringBuilder m_Output = new StringBuilder();
        
        public override string Id => "uiscreens";
        public override string Title => "UI Screens";

        protected override string GetLabel(Config config)
        {
            m_Output.Clear();
            GetScreens(config, m_Output);
            return m_Output.ToString();
        }
        
        private void GetScreens(Config config, StringBuilder output)
        {
            var screenManager = Services.Get<IScreenManager>();
            // Services.Get returns null when no screen manager is registered.
            if (screenManager == null)
            {
                output.AppendLine(config.Red("No Screens Manager"));
                return;
            }

            output.AppendLine($"Active Layer: {screenManager.ActiveLayerId}");
            var hasScreens = screenManager.AllOpenScreens.Any();
            var hasModals = screenManager.AllOpenModals.Any();
            if (!hasScreens && !hasModals)
            {
                output.AppendLine(config.Grey("No screens open"));
                return;
            }
            
            foreach (var currentScreen in screenManager.AllOpenScreens)
            {
                if (currentScreen == null)
                    continue;
                
                var screenId = ColouriseId(currentScreen, config, screenManager.Focused);
                output.Append("Screen: ");
                output.Append(screenId);
                output.AppendLine($"[{currentScreen.LayerId}]");
            }

            foreach (var currentModal in screenManager.AllOpenModals)
            {
                if (currentModal == null)
                    continue;
                
                var modalId = ColouriseId(currentModal, config, screenManager.Focused);
                output.Append("Modal: ");
                output.Append(modalId);
                output.AppendLine($"[{currentModal.LayerId}]");
            }
        }

        /// <summary>
        /// Colours are checked in order: yellow while transitioning, grey when not shown, and green
        /// when shown and focused. A shown, unfocused screen keeps its plain id.
        /// </summary>
        private string ColouriseId(IUIScreenView screen, Config config, IUIScreenView focused)
        {
            var id = screen.Id;
            if (screen.IsTransitioning)
                id = config.Yellow(id);
            else if (!screen.IsShown)
                id = config.Grey(id);
            else if (screen == focused)
                id = config.Green(id);
            return id;
        }
    }
}
