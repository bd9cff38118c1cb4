/*
 * Service-registered console core that keeps a table of commands, a bounded output log and a queue
 * of pending input. Execute only queues text. LateUpdate drains the queue, echoes each input,
 * parses it with CommandParser and calls each command's handler with this manager, logging any
 * exception so later commands still run. Print and Clear drop the cached Output string and raise
 * OutputChanged, and Output rebuilds the string on its next read by joining the log with newlines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Scaffold.Console
{
    [AddComponentMenu("Scaffold/Console/Console Manager")]
    public class ConsoleManager : MonoBehaviour, IConsoleManager
    {
        /// <summary>
        /// Registration record for one command; the stored owner decides who may unregister it.
        /// </summary>
        private struct CommandInfo
        {
            public string m_CommandId;
            public Object m_Owner;
            public IConsoleManager.CommandDelegate m_Handler;
            public string m_Description;
            public string m_Usage;
        }

        private readonly IConsoleFormatter m_Formatter = new ConsoleFormatter();
        private readonly Dictionary<string, CommandInfo> m_Commands = new Dictionary<string, CommandInfo>();
        private readonly Queue<string> m_OutputHistory = new Queue<string>();
        private readonly Queue<string> m_InputQueue = new Queue<string>();
        private ServiceRef<ICVarManager> m_CVarManager = default;
        /// <summary>
        /// Upper bound on entries kept in m_OutputHistory; Print drops the oldest entries to stay
        /// under it.
        /// </summary>
        private const int ms_MaxHistory = 1000;
        /// <summary>
        /// Cached joined output, null whenever the log has changed since the last read.
        /// </summary>
        private string m_Output;

        protected void Awake()
        {
            Services.Register<IConsoleManager>(this);
        }
        protected void Start()
        {
            // Each built-in command uses this component as its owner, so UnregisterAllCommands in
            // OnDestroy removes them together.
            RegisterCommand(this, ClearCommand.CommandId, ClearCommand.Execute, ClearCommand.HelpDescription, ClearCommand.HelpUsage);
            RegisterCommand(this, HelpCommand.CommandId, HelpCommand.Execute, HelpCommand.HelpDescription, HelpCommand.HelpUsage);
            RegisterCommand(this, CVarsCommand.CommandId, CVarsCommand.Execute, CVarsCommand.HelpDescription, CVarsCommand.HelpUsage);
            RegisterCommand(this, SetCommand.CommandId, SetCommand.Execute, SetCommand.HelpDescription, SetCommand.HelpUsage);
            RegisterCommand(this, EchoCommand.CommandId, EchoCommand.Execute, EchoCommand.HelpDescription, EchoCommand.HelpUsage);
            RegisterCommand(this, QuitCommand.CommandId, QuitCommand.Execute, QuitCommand.HelpDescription, QuitCommand.HelpUsage);

            Print($"Application: {m_Formatter.White(Application.productName)}");
            Print($"Version: v{Application.version}");
            Print($"Environment: {Application.platform}");
        }

        protected void OnDestroy()
        {
            UnregisterAllCommands(this);
            Services.Unregister<IConsoleManager>(this);
        }

        protected void LateUpdate()
        {
            ProcessInputQueue();
        }

        public ICVarManager CVars => m_CVarManager.Ref;

        public IEnumerable<string> AllCommandIds => m_Commands.Keys;

        public string GetCommandDescription(string commandId)
        {
            return m_Commands.TryGetValue(commandId, out var command) ? command.m_Description : null;
        }

        public string GetCommandUsage(string commandId)
        {
            return m_Commands.TryGetValue(commandId, out var command) ? command.m_Usage : null;
        }

        /// <summary>
        /// The ??= assignment joins the log only when the cache is null, so many reads between
        /// prints cost one join.
        /// </summary>
        public string Output => m_Output ??= string.Join('\n', m_OutputHistory);

        public IConsoleFormatter Formatter => m_Formatter;

        public void Clear()
        {
            m_OutputHistory.Clear();
            m_Output = null;
            OutputChanged?.Invoke();
        }

        public void Print(string output = null)
        {
            output ??= string.Empty;
            // The tokens only count lines for trimming; the whole output is still stored as one
            // entry.
            var tokens = output.Split('\n', StringSplitOptions.RemoveEmptyEntries);

            // Oldest entries are dropped until the count plus the new line count is under the
            // limit: with 999 entries and a two-line output, two are dropped, leaving 997 before
            // the new entry is added.
            while(m_OutputHistory.Any() && m_OutputHistory.Count + tokens.Length >= ms_MaxHistory)
            {
                m_OutputHistory.Dequeue();
            }

            m_OutputHistory.Enqueue(output);

            m_Output = null;
            OutputChanged?.Invoke();
        }

        public void Error(string output)
        {
            // Blank error text is dropped rather than printed as an empty red line.
            if(string.IsNullOrWhiteSpace(output))
            {
                return;
            }

            Print($"<color=red>{output}</color>");
        }

        public void Execute(string input)
        {
            if(string.IsNullOrWhiteSpace(input))
            {
                Log.Error("Input is empty", this);
                return;
            }

            // The input is queued, not run; it executes during the next LateUpdate.
            m_InputQueue.Enqueue(input);
        }

        public void RegisterCommand(Object owner, string commandId, IConsoleManager.CommandDelegate handler, string helpDescription, string helpUsage)
        {
            if(owner == null)
            {
                Log.Error("Owner is null", this);
                return;
            }
            if(string.IsNullOrWhiteSpace(commandId))
            {
                Log.Error("CommandId is empty", this);
                return;
            }
            // A duplicate id is rejected and the first registration is kept; a null handler is
            // accepted and later does nothing when invoked.
            if(m_Commands.ContainsKey(commandId))
            {
                Log.Error("CommandId is already registered: '<b>" + commandId + "</b>'", this);
                return;
            }

            var command = new CommandInfo
            {
                m_CommandId = commandId,
                m_Owner = owner,
                m_Handler = handler,
                m_Description = helpDescription,
                m_Usage = helpUsage
            };

            m_Commands.Add(commandId, command);
        }

        public void UnregisterCommand(Object owner, string commandId)
        {
            if(owner == null)
            {
                Log.Error("Owner is null", this);
                return;
            }
            if(string.IsNullOrWhiteSpace(commandId))
            {
                Log.Error("CommandId is empty", this);
                return;
            }
            if(!m_Commands.TryGetValue(commandId, out var command))
            {
                Log.Error("CommandId wasn't registered: '<b>" + commandId + "</b>'", this);
                return;
            }
            // Only the registering owner may remove a command; other callers get an error and the
            // entry stays.
            if(command.m_Owner != owner)
            {
                Log.Error("CommandId was registered by a different owner: '<b>" + commandId + "</b>'", this);
                return;
            }

            m_Commands.Remove(commandId);
        }

        public void UnregisterAllCommands(Object owner)
        {
            if(owner == null)
            {
                Log.Error("Owner is null", this);
                return;
            }

            m_Commands.RemoveAll(kvp => kvp.Value.m_Owner == owner);
        }

        public event Action OutputChanged;

        private void ProcessInputQueue()
        {
            while(m_InputQueue.Any())
            {
                var input = m_InputQueue.Dequeue();
                // A wait entry stops draining for this frame, so the inputs after it run in the
                // next LateUpdate. With a, wait, b queued, a runs now and b runs one frame later.
                if(input == "wait")
                {
                    return;
                }

                // The echo starts with a newline, which leaves a gap above each input.
                Print(m_Formatter.White("\n> " + input));

                var commands = CommandParser.Parse(input);
                foreach(var command in commands)
                {
                    // For an unknown id, commandInfo stays default with a null handler, so after
                    // the error is shown the invoke below does nothing.
                    if(!m_Commands.TryGetValue(command.CommandId, out var commandInfo))
                    {
                        Log.Error("Unknown command: '<b>" + command.CommandId + "</b>'", this);
                        Error("Unknown command: '<b>" + command.CommandId + "</b>'");
                    }

                    try
                    {
                        // An exception from one handler is logged and the loop moves on to the
                        // next command.
                        commandInfo.m_Handler?.Invoke(this, command);
                    }
                    catch(Exception e)
                    {
                        Log.Exception(e, this);
                    }
                }
            }
        }
    }
}
