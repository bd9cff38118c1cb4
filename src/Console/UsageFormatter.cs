/*
 * Builds the rich text help strings for commands: Usage puts a header line above the given lines,
 * and Line formats one entry.
 */
using System.Text;

namespace Scaffold.Console
{
    public static class UsageFormatter
    {
        public static string Usage(params string[] usageLines)
        {
            return "Usage:\n" + string.Join("\n", usageLines);
        }

        /// <summary>
        /// Produces a two-space indent, the id in bold white, then the parameters in italic white
        /// after a space, then the description in bold after a dash. Only a null value omits its
        /// part, so an empty string still adds its separator.
        /// </summary>
        public static string Line(string commandId, string parameters, string description)
        {
            var builder = new StringBuilder();
            builder.Append("  ");
            builder.Append("<b>");
            builder.Append("<color=white>");
            builder.Append(commandId);
            builder.Append("</color>");
            builder.Append("</b>");
            if(parameters != null)
            {
                builder.Append(" ");
                builder.Append("<i>");
                builder.Append("<color=white>");
                builder.Append(parameters);
                builder.Append("</color>");
                builder.Append("</i>");
            }
            if(description != null)
            {
                builder.Append(" - ");
                builder.Append("<b>");
                builder.Append(description);
                builder.Append("</b>");
            }
            return builder.ToString();
        }
    }
}
