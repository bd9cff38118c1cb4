/*
 * Implements the "set" console command. It passes a variable id and a value text to the variable
 * manager, and on success echoes them as "id => value".
 */
using System.Text;

namespace Scaffold.Console
{
    internal static class SetCommand
    {
        public static string CommandId => "set";
        public static string HelpDescription => "Set the value of a console variable.";
        public static string HelpUsage => UsageFormatter.Usage(UsageFormatter.Line(CommandId, "<var> <value>", "Set the value of a console variable."));

        public static bool Execute(IConsoleManager? console, Command command)
        {
            IConsoleFormatter formatter = console.Formatter;
            StringBuilder sb = new StringBuilder();
            // Exactly two parameters are required. Any other count is an error and does not print
            // usage.
            if (command.NumParameters != 2)
            {
                console.Error("Wrong number of parameters");
                return false;
            }

            string varId = command.GetParameter(0);
            string strValue = command.GetParameter(1);
            // A false result from the manager is reported with both inputs in the error, and the
            // command fails.
            if (!console.CVars.SetValue(varId, strValue))
            {
                console.Error($"Error setting '{varId}' to '{strValue}'");
                return false;
            }

            sb.Append(formatter.White(varId));
            sb.Append(" => ");
            sb.Append(formatter.Green(strValue));
            sb.AppendLine();
            console.Print(sb.ToString());
            return true;
        }
    }
}
