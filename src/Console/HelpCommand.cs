/*
 * Implements the "help" console command. With no argument it lists every command id, sorted
 * alphabetically, with its short description, followed by a hint on asking for details. With one
 * argument it prints that command's description and usage. More arguments are an error, and a null
 * console makes it return false without output.
 */
using System.Linq;

namespace Scaffold.Console
{
    internal static class HelpCommand
    {
        public static string CommandId => "help";
        public static string HelpDescription => "List available commands.";
        public static string HelpUsage => UsageFormatter.Usage(
            UsageFormatter.Line(CommandId, null, "List available commands."),
            UsageFormatter.Line(CommandId, "<command>", "Show help for the specified command.")
        );

        public static bool Execute(IConsoleManager? console, Command command)
        {
            if (console == null)
            {
                return false;
            }

            switch (command.NumParameters)
            {
                case 0: return ExecuteAll(console);
                // GetParameter may give null for a null argument, and that null reaches
                // ExecuteCommand as the id.
                case 1: return ExecuteCommand(console, command.GetParameter(0));
                default:
                    console.Error("Invalid parameters");
                    return ShowUsage(console, true);
            }
        }

        private static bool ShowUsage(IConsoleManager console, bool isError)
        {
            console.Print(HelpUsage);
            // Returns false when usage follows an error, and true when usage was shown on request.
            return !isError;
        }

        private static bool ExecuteAll(IConsoleManager console)
        {
            IConsoleFormatter formatter = console.Formatter;
            string[] allCommandIds = console.AllCommandIds.OrderBy(c => c).ToArray();

            // For example, "5 commands:" is followed by one line per command.
            console.Print(string.Format("{0} commands:", allCommandIds.Length));
            foreach (string commandId in allCommandIds)
            {
                string description = console.GetCommandDescription(commandId);
                console.Print($"- {formatter.White(commandId)}: {description}");
            }

            console.Print("");
            console.Print("For more specific help about a command:");
            console.Print(UsageFormatter.Line(CommandId, "<command>", "Show help for the specified command."));

            return true;
        }

        private static bool ExecuteCommand(IConsoleManager console, string commandId)
        {
            string description = console.GetCommandDescription(commandId);
            string usage = console.GetCommandUsage(commandId);
            // Either lookup returning null is treated as an unknown command. The id is wrapped in
            // bold rich-text tags in the error.
            if (description == null || usage == null)
            {
                console.Error($"Unknown command: '<b>{commandId}</b>'");
                return false;
            }

            console.Print(description);
            console.Print(null);
            console.Print(usage);

            return true;
        }
    }
}
