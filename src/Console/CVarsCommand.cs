/*
 * Implements the "cvars" console command. It prints every registered variable id, sorted
 * alphabetically, with its current text value, or a red notice when none are registered.
 */
using System.Linq;
using System.Text;

namespace Scaffold.Console
{
    internal static class CVarsCommand
    {
        public static string CommandId => "cvars";
        public static string HelpDescription => "List the console variables.";
        public static string HelpUsage => UsageFormatter.Usage(UsageFormatter.Line(CommandId, null, "List the console variables."));

        private static bool ShowUsage(IConsoleManager console, bool isError)
        {
            console.Print(HelpUsage);
            // Returns false when usage is shown because of an error, and true otherwise.
            return !isError;
        }

        public static bool Execute(IConsoleManager console, Command command)
        {
            IConsoleFormatter formatter = console.Formatter;
            StringBuilder sb = new StringBuilder();

            // Any argument is rejected: an error is printed, followed by usage, and the command
            // returns false.
            if (command.NumParameters != 0)
            {
                console.Error("Invalid parameters");
                return ShowUsage(console, true);
            }

            string[] allIds = console.CVars.AllIds.OrderBy(v => v).ToArray();
            if (allIds.Length == 0)
            {
                sb.AppendLine(formatter.Red("No cvars defined"));
            }
            else
            {
                foreach (string cvarId in allIds)
                {
                    // A failed lookup leaves value null, which Append writes as nothing, so that
                    // line shows only the id and the colon.
                    console.CVars.TryGetValue(cvarId, out string? value);
                    sb.Append(formatter.White(cvarId));
                    sb.Append(": ");
                    sb.Append(value);
                    sb.AppendLine();
                }
            }

            console.Print(sb.ToString());
            return true;
        }
    }
}
