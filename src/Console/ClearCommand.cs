/*
 * Implements the "clear" console command, which empties the console output and reports success.
 * Parameters are ignored, and a null console is tolerated.
 */
namespace Scaffold.Console
{
    internal static class ClearCommand
    {
        public static string CommandId => "clear";
        public static string HelpDescription => "Clear the console.";
        public static string HelpUsage => UsageFormatter.Usage(UsageFormatter.Line(CommandId, null, "Clear the console."));

        private static bool ShowUsage(IConsoleManager console, bool isError)
        {
            console.Print(HelpUsage);
            return !isError;
        }

        public static bool Execute(IConsoleManager? console, Command command)
        {
            console?.Clear();
            return true;
        }
    }
}
