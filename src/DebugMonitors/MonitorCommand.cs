/*
 * Implements the "monitor" console command, which lets the console show or hide the debug monitors
 * and change each monitor's enabled state, page and screen position. Execute chooses a subcommand
 * from the first parameter and fetches the debug monitors manager service for it. Each subcommand
 * checks its parameter count, then its parameters, then that the id is registered. It then refuses
 * a change that would leave the state as it is, before calling the manager. Success returns true.
 * Errors print a message and return false, and parameter errors also print the usage text.
 */
using System;
using System.Linq;
using System.Text;
using Scaffold.Console;

namespace Scaffold.DebugMonitors
{
    static class MonitorCommand
    {
        public static string CommandId { get; } = "monitor";
        public static string HelpDescription { get; } = "Manage the debug monitors.";
        /// <summary>
        /// The usage text has one line per subcommand and is built once, when the class is first
        /// used.
        /// </summary>
        public static string HelpUsage { get; } = UsageFormatter.Usage(
                UsageFormatter.Line(CommandId, "status", "List and show the status of all the debug monitors."),
                UsageFormatter.Line(CommandId, "show", "Show the enabled debug monitors."),
                UsageFormatter.Line(CommandId, "hide", "Hide the debug monitors."),
                UsageFormatter.Line(CommandId, "on <monitorId>|all", "Enable the specified debug monitor(s)."),
                UsageFormatter.Line(CommandId, "off <monitorId>|all", "Disable the specified debug monitor(s)."),
                UsageFormatter.Line(CommandId, "toggle <monitorId>|all", "Toggle the specified debug monitor(s)."),
                UsageFormatter.Line(CommandId, "page <monitorId> <pageId>", "Move the specified debug monitor to the given page."),
                UsageFormatter.Line(CommandId, "pos <monitorId> tl|tr|bl|br", "Move the specified debug monitor to the given position."));

        /// <summary>
        /// The result is the inverse of isError. Usage printed after a parameter error returns
        /// false, while usage printed for an unknown or missing subcommand returns true.
        /// </summary>
        static bool ShowUsage(IConsoleManager console, bool isError)
        {
            console.Print(HelpUsage);
            return !isError;
        }

        public static bool Execute(IConsoleManager console, Command command)
        {
            var monitorsManager = Services.Get<IDebugMonitorsManager>();
            // Arms are tried in order. The guarded on/off/toggle arm has to come before the
            // single-id arms; otherwise "on all" would look up "all" as a monitor id. A subcommand
            // with any other parameter count falls through to the single-id arms, which then
            // reject the count.
            return command.GetParameter(0) switch
            {
                "status" => ExecuteStatus(console, command, monitorsManager),
                "show" => ExecuteShow(console, command, monitorsManager),
                "hide" => ExecuteHide(console, command, monitorsManager),
                "on" or "off" or "toggle" when command.NumParameters == 2 && command.GetParameter(1) == "all" => ExecuteAll(console, command.GetParameter(0), monitorsManager),
                "on" => ExecuteOn(console, command, monitorsManager),
                "off" => ExecuteOff(console, command, monitorsManager),
                "toggle" => ExecuteToggle(console, command, monitorsManager),
                "page" => ExecutePage(console, command, monitorsManager),
                "pos" => ExecutePos(console, command, monitorsManager),
                _ => ShowUsage(console, false),
            };
        }

        static bool ExecuteStatus(IConsoleManager console, Command command, IDebugMonitorsManager monitorsManager)
        {
            var formatter = console.Formatter;
            var output = new StringBuilder();

            // Status takes no arguments beyond the subcommand itself.
            if (command.NumParameters != 1)
            {
                console.Error("Invalid parameters");
                return ShowUsage(console, true);
            }

            output.Append("Monitors: ");
            // The header reports the manager's overall visibility, independent of each monitor's
            // enabled state.
            output.Append(monitorsManager.IsVisible ? formatter.Green("Visible") : formatter.Red("Hidden"));
            output.AppendLine();

            // Each monitor gets one line, for example "- memory: Page 0: TopLeft", with the id in
            // green when enabled and red when disabled.
            foreach (var monitorId in monitorsManager.AllMonitorIds)
            {
                var isEnabled = monitorsManager.IsMonitorEnabled(monitorId);
                var pageId = monitorsManager.GetMonitorPageId(monitorId);
                var location = monitorsManager.GetMonitorLocation(monitorId);

                output.Append("- ");
                output.Append(isEnabled ? formatter.Green(monitorId) : formatter.Red(monitorId));
                output.Append(": ");
                output.Append($"Page {pageId}");
                output.Append(": ");
                // Appending the enum writes its name, such as TopLeft.
                output.Append(location);
                output.AppendLine();
            }

            console.Print(output.ToString());
            return true;
        }

        static bool ExecuteShow(IConsoleManager console, Command command, IDebugMonitorsManager monitorsManager)
        {
            if (command.NumParameters != 1)
            {
                console.Error("Invalid parameters");
                return ShowUsage(console, true);
            }

            // Showing when already visible is reported as an error and returns false, without
            // touching the manager.
            if (monitorsManager.IsVisible)
            {
                console.Error("Debug monitors already visible");
                return false;
            }

            // The manager's IsVisible setter marks its state dirty, so the overlay appears on its
            // next update.
            monitorsManager.IsVisible = true;
            console.Print("Showing debug monitors");
            return true;
        }

        static bool ExecuteHide(IConsoleManager console, Command command, IDebugMonitorsManager monitorsManager)
        {
            if (command.NumParameters != 1)
            {
                console.Error("Invalid parameters");
                return ShowUsage(console, true);
            }

            // Hiding when already hidden is likewise refused and returns false.
            if (!monitorsManager.IsVisible)
            {
                console.Error("Debug monitors already hidden");
                return false;
            }

            monitorsManager.IsVisible = false;
            console.Print("Hiding debug monitors");
            return true;
        }

        /// <summary>
        /// Enables a single registered id; "all" is handled by ExecuteAll before this is reached.
        /// </summary>
        static bool ExecuteOn(IConsoleManager console, Command command, IDebugMonitorsManager monitorsManager)
        {
            if (command.NumParameters != 2)
            {
                console.Error("Invalid parameters");
                return ShowUsage(console, true);
            }

            // A parameter that cannot be read as a string is a usage error. An id that reads but
            // is not registered is handled next, without printing usage.
            if (!command.TryGetStringParameter(1, out var monitorId))
            {
                console.Error("Invalid monitorId");
                return ShowUsage(console, true);
            }

            if (!monitorsManager.AllMonitorIds.Contains(monitorId))
            {
                console.Error($"Unknown monitorId: '{monitorId}'");
                return false;
            }

            // Enabling an already enabled monitor is an error, so repeating the command returns
            // false.
            if (monitorsManager.IsMonitorEnabled(monitorId))
            {
                console.Error($"Debug monitor is already enabled: '{monitorId}'");
                return false;
            }

            monitorsManager.SetMonitorEnabled(monitorId, true);
            console.Print($"Enabling debug monitor: '{monitorId}'");
            return true;
        }

        static bool ExecuteOff(IConsoleManager console, Command command, IDebugMonitorsManager monitorsManager)
        {
            if (command.NumParameters != 2)
            {
                console.Error("Invalid parameters");
                return ShowUsage(console, true);
            }

            if (!command.TryGetStringParameter(1, out var monitorId))
            {
                console.Error("Invalid monitorId");
                return ShowUsage(console, true);
            }

            if (!monitorsManager.AllMonitorIds.Contains(monitorId))
            {
                console.Error($"Unknown monitorId: '{monitorId}'");
                return false;
            }

            // Disabling an already disabled monitor is an error and returns false, mirroring
            // ExecuteOn.
            if (!monitorsManager.IsMonitorEnabled(monitorId))
            {
                console.Error($"Debug monitor is already disabled: '{monitorId}'");
                return false;
            }

            monitorsManager.SetMonitorEnabled(monitorId, false);
            console.Print($"Disabling debug monitor: '{monitorId}'");
            return true;
        }

        static bool ExecuteToggle(IConsoleManager console, Command command, IDebugMonitorsManager monitorsManager)
        {
            if (command.NumParameters != 2)
            {
                console.Error("Invalid parameters");
                return ShowUsage(console, true);
            }

            if (!command.TryGetStringParameter(1, out var monitorId))
            {
                console.Error("Invalid monitorId");
                return ShowUsage(console, true);
            }

            if (!monitorsManager.AllMonitorIds.Contains(monitorId))
            {
                console.Error($"Unknown monitorId: '{monitorId}'");
                return false;
            }

            // Toggle always succeeds for a registered id, flipping its state in either direction.
            if (!monitorsManager.IsMonitorEnabled(monitorId))
            {
                monitorsManager.SetMonitorEnabled(monitorId, true);
                console.Print($"Enabling debug monitor: '{monitorId}'");
            }
            else
            {
                monitorsManager.SetMonitorEnabled(monitorId, false);
                console.Print($"Disabling debug monitor: '{monitorId}'");
            }

            return true;
        }

        /// <summary>
        /// Applies on, off or toggle to every registered monitor.
        /// </summary>
        static bool ExecuteAll(IConsoleManager console, string subcommand, IDebugMonitorsManager monitorsManager)
        {
            foreach (var monitorId in monitorsManager.AllMonitorIds)
            {
                // "on" enables every monitor, "off" disables every monitor, and "toggle" flips
                // each one. Example: with A enabled and B disabled, "toggle all" disables A and
                // enables B. Unlike the single-id forms, monitors already in the target state are
                // set again and still get a message.
                var isEnabled = subcommand == "on" || (subcommand == "toggle" && !monitorsManager.IsMonitorEnabled(monitorId));
                monitorsManager.SetMonitorEnabled(monitorId, isEnabled);
                console.Print($"{(isEnabled ? "Enabling" : "Disabling")} debug monitor: '{monitorId}'");
            }

            // Always succeeds, including when no monitors are registered, in which case nothing is
            // printed.
            return true;
        }

        static bool ExecutePage(IConsoleManager console, Command command, IDebugMonitorsManager monitorsManager)
        {
            if (command.NumParameters != 3)
            {
                console.Error("Invalid parameters");
                return ShowUsage(console, true);
            }

            if (!command.TryGetStringParameter(1, out var monitorId))
            {
                console.Error("Invalid monitorId");
                return ShowUsage(console, true);
            }

            // The page must parse as an integer but is not range-checked here. The manager shows
            // page n when the page key at index n is pressed.
            if (!command.TryGetIntParameter(2, out var pageId))
            {
                console.Error("Invalid pageId");
                return ShowUsage(console, true);
            }

            // The id is checked only after both parameters parse, so a malformed page is reported
            // before an unknown id.
            if (!monitorsManager.AllMonitorIds.Contains(monitorId))
            {
                console.Error($"Unknown monitorId: '{monitorId}'");
                return false;
            }

            // Moving a monitor to the page it is already on is refused and returns false.
            if (monitorsManager.GetMonitorPageId(monitorId) == pageId)
            {
                console.Error($"Debug monitor already on page: '{monitorId}' '{pageId}'");
                return false;
            }

            monitorsManager.SetMonitorPageId(monitorId, pageId);
            console.Print($"Moving the debug monitor: '{monitorId}' => '{pageId}'");
            return true;
        }

        static bool ExecutePos(IConsoleManager console, Command command, IDebugMonitorsManager monitorsManager)
        {
            if (command.NumParameters != 3)
            {
                console.Error("Invalid parameters");
                return ShowUsage(console, true);
            }

            if (!command.TryGetStringParameter(1, out var monitorId))
            {
                console.Error("Invalid monitorId");
                return ShowUsage(console, true);
            }

            if (!command.TryGetStringParameter(2, out var locationId))
            {
                console.Error("Invalid locationId");
                return ShowUsage(console, true);
            }

            if (!monitorsManager.AllMonitorIds.Contains(monitorId))
            {
                console.Error($"Unknown monitorId: '{monitorId}'");
                return false;
            }

            // Only the four two-letter codes are accepted; anything else yields a null location.
            var location = locationId switch
            {
                "tl" => Locations.TopLeft,
                "tr" => Locations.TopRight,
                "bl" => Locations.BottomLeft,
                "br" => Locations.BottomRight,
                _ => default(Locations?),
            };

            if (location == null)
            {
                console.Error($"Unknown locationId: '{locationId}'");
                return false;
            }

            var currentLocation = monitorsManager.GetMonitorLocation(monitorId);
            // The current location is compared with the parsed one, so repeating a move is refused
            // and returns false.
            if (currentLocation == location)
            {
                console.Error($"Debug monitor already in position: '{monitorId}' '{location}'");
                return false;
            }


            // Value is safe to read here because the null case returned above.
            monitorsManager.SetMonitorLocation(monitorId, location.Value);
            console.Print($"Moving the debug monitor: '{monitorId}' => '{location}'");
            return true;
        }
    }
}
