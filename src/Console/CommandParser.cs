/*
 * Splits console input into commands, which are produced lazily as the caller enumerates the
 * result. Spaces separate tokens, double quotes group text containing spaces, pipes or newlines
 * into one token, and an unquoted pipe or newline ends the current command. The first token of
 * each command is its id and the rest are its arguments. For example, echo "a b" | clear yields
 * echo with the single argument a b, then clear with none.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Scaffold.Console
{
    internal static class CommandParser
    {
        public static IEnumerable<Command> Parse(string input)
        {
            var tokens = new List<string>();
            var currentToken = new StringBuilder();
            var inQuotes = false;
            
            foreach(char c in input)
            {
                switch(c)
                {
                    case '\n':
                        if(inQuotes)
                        {
                            currentToken.Append(c);
                            continue;
                        }
                        AppendCurrentToken(ref tokens, ref currentToken);
                        if(TryCreateCommand(out var lineCommand, ref tokens))
                        {
                            yield return lineCommand;
                        }
                        break;

                    case '|':
                        if(inQuotes)
                        {
                            currentToken.Append(c);
                            continue;
                        }
                        AppendCurrentToken(ref tokens, ref currentToken);
                        if(TryCreateCommand(out var pipedCommand, ref tokens))
                        {
                            yield return pipedCommand;
                        }
                        break;

                    case ' ':
                        if(inQuotes)
                        {
                            currentToken.Append(c);
                            continue;
                        }
                        AppendCurrentToken(ref tokens, ref currentToken);
                        break;

                    // An opening quote does not flush text already gathered, so ab"cd" becomes the
                    // single token abcd, flushed by the closing quote. An empty pair of quotes
                    // adds no token, and an unclosed quote keeps the rest of the input, spaces
                    // included, in one token.
                    case '"':
                        if(inQuotes)
                        {
                            AppendCurrentToken(ref tokens, ref currentToken);
                        }
                        inQuotes = !inQuotes;
                        break;

                    default:
                        currentToken.Append(c);
                        break;
                }
            }

            AppendCurrentToken(ref tokens, ref currentToken);
            if(TryCreateCommand(out var lastCommand, ref tokens))
            {
                yield return lastCommand;
            }
        }

        private static void AppendCurrentToken(ref List<string> tokens, ref StringBuilder currentToken)
        {
            // Empty builders are skipped, so repeated spaces never produce empty tokens.
            if(currentToken.Length > 0)
            {
                tokens.Add(currentToken.ToString());
                currentToken.Clear();
            }
        }

        private static bool TryCreateCommand(out Command command, ref List<string> tokens)
        {
            // With no tokens, as after a blank line or two pipes in a row, no command is produced.
            if(tokens.Count > 0)
            {
                command = new Command(tokens[0], tokens.Skip(1));
                tokens.Clear();
                return true;
            }

            command = default;
            return false;
        }
    }
}
