/*
 * Implements the "echo" console command, which prints one console variable's id and current text
 * value. Execute forwards exactly one argument to ExecuteVar. With any other count it prints usage
 * and still returns true.
 */
using System.Linq;
using System.Text;

namespace Scaffold.Console
{
    internal static class EchoCommand
    {
        public static string CommandId => "echo";
        public static string HelpDescription => "Display the value of a console variable.";
        public static string HelpUsage => UsageFormatter.Usage(UsageFormatter.Line(CommandId, "<varid>", "Display the value of a console variable."));

        private static bool ShowUsage(IConsoleManager console, bool isError)
        {
            console.Print(HelpUsage);
            return !isError;
        }

        public static bool Execute(IConsoleManager console, Command command)
        {
            if (command.NumParameters == 1)
            {
                return ExecuteVar(console, command);
            }

            return ShowUsage(console, false);
        }

        public static bool ExecuteVar(IConsoleManager console, Command command)
        {
            IConsoleFormatter formatter = console.Formatter;
            StringBuilder sb = new StringBuilder();
            // Checked again so ExecuteVar can be called directly; a wrong count here is an error
            // and returns false without usage.
            if (command.NumParameters != 1)
            {
                console.Error("Wrong number of parameters");
                return false;
            }

            // A null parameter fails here, which prints usage and returns false.
            if (!command.TryGetStringParameter(0, out string? varId))
            {
                console.Error("Invalid varId");
                return ShowUsage(console, true);
            }

            // An id the variable manager does not know is reported by name, and the command fails.
            if (!console.CVars.TryGetValue(varId, out string? value))
            {
                console.Error($"Error getting '{varId}'");
                return false;
            }

            sb.Append(formatter.White(varId));
            sb.Append(" = ");
            sb.Append(formatter.Green(value));
            sb.AppendLine();
            console.Print(sb.ToString());
            return true;
        }
    }
}
