/*
 * Declares a command console. Commands are registered against an owner object with a handler, a
 * description and usage text. Execute takes a line of input, Print and Error write output, and
 * OutputChanged is the event for changes to Output.
 */
using System.Collections.Generic;
using System;

namespace Scaffold.Console {
    public interface IConsoleManager {
        /// <summary>
        /// A handler receives the console itself, so it can print its own results, and it returns a
        /// bool.
        /// </summary>
        public delegate bool CommandDelegate(IConsoleManager console, Command command);

        event Action OutputChanged;

        ICVarManager CVars { get; }

        IEnumerable<string> AllCommandIds { get; }

        string Output { get; }
        IConsoleFormatter Formatter { get; }

        string GetCommandDescription(string commandId);
        string GetCommandUsage(string commandId);

        void Execute(string input);

        void Clear();
		
        void Print(string output = null);
        void Error(string output);

        void RegisterCommand(UnityEngine.Object owner, string commandId, CommandDelegate handler, string helpDescription, string helpUsage);
        void UnregisterCommand(UnityEngine.Object owner, string commandId);
        void UnregisterAllCommands(UnityEngine.Object owner);
    }
}
