/*
 * Immutable record of one command's id, parameter text and description, all set once in the
 * constructor.
 */
namespace Scaffold.Console
{
    public readonly struct CommandUsage
    {
        public CommandUsage(string commandId, string parameters, string description)
        {
            CommandId = commandId;
            Parameters = parameters;
            Description = description;
        }

        public string CommandId { get; }
        public string Parameters { get; }
        public string Description { get; }
    }
}
