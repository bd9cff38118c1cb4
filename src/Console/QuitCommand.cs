/*
 * Implements the "quit" console command, which asks Unity to quit the application and reports
 * success. Parameters and the console are ignored.
 */
using UnityEngine;

namespace Scaffold.Console
{
    internal static class QuitCommand
    {
        public static string CommandId => "quit";
        public static string HelpDescription => "Quit the application.";
        public static string HelpUsage => UsageFormatter.Usage(UsageFormatter.Line(CommandId, null, "Quit the application."));

        public static bool Execute(IConsoleManager? console, Command command)
        {
            Application.Quit();
            return true;
        }
    }
}
