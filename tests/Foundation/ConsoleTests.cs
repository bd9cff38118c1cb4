/*
 * Drives the console's command runner with text lines. The constructor builds a Globals object
 * with a CVarManager and a ConsoleManager, steps one frame, and registers an int variable x
 * starting at 0 for every test to change or check. Run gives the output a line prints, while
 * Execute queues input that is carried out on later frames. The tests cover the built-in commands,
 * error messages, read-only variables, splitting on pipes and newlines, quoting, deferral with
 * wait, empty Command values and handlers that throw.
 */
using System;
using Scaffold.Console;
using UnityEngine;
using Xunit;

namespace Scaffold.Tests
{
    public class ConsoleTests : PlayerTest
    {
        private readonly GameObject m_Globals;
        private readonly IConsoleManager m_Console;
        private readonly ICVarManager m_CVars;
        private readonly IntCVar m_X;

        public ConsoleTests()
        {
            m_Globals = Create("Globals", typeof(CVarManager), typeof(ConsoleManager));
            Frames();
            m_Console = Services.Get<IConsoleManager>();
            m_CVars = m_Console.CVars;
            m_X = new IntCVar("x", m_Globals, "", 0);
            m_CVars.Register(m_X);
        }

        [Fact]
        public void SetEchoAndCvars_ChangeAndShowValues()
        {
            m_CVars.Register(new BoolCVar("a", m_Globals, "", true));

            // set reports the change with "=>", while echo on the next lines uses "=".
            Assert.Contains("x</color> => <color=green>5</color>", Run("set x 5"));
            Assert.Equal(5, m_X.Value);
            Assert.Contains("x</color> = <color=green>5</color>", Run("echo x"));
            var list = Run("cvars");
            // cvars lists "a" before "x".
            Assert.True(list.IndexOf("a</color>: true") < list.IndexOf("x</color>: 5"));
        }

        [Fact]
        public void Help_ListsCommandsOrShowsOne()
        {
            var all = Run("help");
            // help with no argument starts with the number of registered commands, then one line
            // per command with its description.
            Assert.Contains("6 commands:", all);
            Assert.Contains("- <color=white>echo</color>: Display the value of a console variable.", all);
            Assert.Contains("Set the value of a console variable.\n\nUsage:", Run("help set"));
            Assert.Contains("<color=red>Unknown command: '<b>nosuch</b>'", Run("help nosuch"));
        }

        [Theory]
        [InlineData("set x", "Wrong number of parameters")]
        [InlineData("set y 1", "Error setting 'y' to '1'")]
        [InlineData("echo y", "Error getting 'y'")]
        [InlineData("cvars x", "Invalid parameters")]
        [InlineData("nosuch", "Unknown command: '<b>nosuch</b>'")]
        public void BadInput_PrintsErrorAndKeepsValue(string input, string error)
        {
            // Each bad line prints a red error, and x keeps its starting 0.
            Assert.Contains("<color=red>" + error, Run(input));
            Assert.Equal(0, m_X.Value);
        }

        [Fact]
        public void Set_RefusesReadOnlyCVars()
        {
            // A variable built from a getter with a null setter always reads 11; "made" is flagged
            // read-only. set is refused for both and neither value changes.
            var ro = new IntCVar("ro", m_Globals, "", () => 11, null);
            var made = new IntCVar("made", m_Globals, "", 1, isReadonly: true);
            m_CVars.Register(ro);
            m_CVars.Register(made);

            Assert.Contains("<color=red>Error setting 'ro' to '12'", Run("set ro 12"));
            Assert.Contains("<color=red>Error setting 'made' to '2'", Run("set made 2"));
            Assert.Equal((11, 1), (ro.Value, made.Value));
        }

        [Fact]
        public void PipeAndNewline_RunEachCommandInOrder()
        {
            // Commands split on "|" with or without spaces and on newlines. An unknown command
            // does not stop later ones, and echo sees 1 before the final set makes x 2.
            var output = Run("nosuch | set x 1|echo x\nset x 2");
            Assert.Contains("Unknown command", output);
            Assert.Contains("x</color> = <color=green>1", output);
            Assert.Equal(2, m_X.Value);
        }

        [Fact]
        public void QuotedArgument_KeepsSpacesPipesAndNewlines()
        {
            var s = new StringCVar("s", m_Globals, "", "");
            m_CVars.Register(s);

            // Inside quotes, spaces, the pipe and the newline all stay part of one argument; the
            // pipe after the closing quote still separates commands.
            Run("set s \"a b|c\nd\" | set x 3");
            Assert.Equal("a b|c\nd", s.Value);
            Assert.Equal(3, m_X.Value);
        }

        [Fact]
        public void Wait_DefersLaterInputToNextFrame()
        {
            // Queued input runs on frames: the first frame applies "set x 1" and reaches wait,
            // which holds "set x 2" back until the next frame.
            m_Console.Execute("set x 1");
            m_Console.Execute("wait");
            m_Console.Execute("set x 2");
            Frames();
            Assert.Equal(1, m_X.Value);
            Frames();
            Assert.Equal(2, m_X.Value);
        }

        [Fact]
        public void CommandWithoutParameters_HasNone()
        {
            // A default Command behaves like one built without parameters: no count, and
            // GetParameter(0) returns null instead of failing.
            foreach (var command in new[] { new Command("x"), default(Command) })
            {
                Assert.Equal((0, false, null), (command.NumParameters, command.HasParameter(0), command.GetParameter(0)));
            }
        }

        [Fact]
        public void ThrowingHandler_IsLoggedAndLaterCommandsRun()
        {
            // The handler's exception is caught and logged as "TypeName: message", and the command
            // after the pipe still runs.
            m_Console.RegisterCommand(m_Globals, "boom", (c, cmd) => throw new InvalidOperationException("bang"), "Throws.", "boom");

            Run("boom | set x 4");
            Assert.Equal(4, m_X.Value);
            Assert.Contains(Debug.LogEntries.All, e => e.LogType == LogTypes.Exception && e.Message == "InvalidOperationException: bang");
        }
    }
}
