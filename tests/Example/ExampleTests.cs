/*
 * Runs the Example program as a separate dotnet process on this test's data folder, writing
 * console lines to its standard input and reading back what it prints. The test checks that a
 * setting changed in one run is still set in a later run, and that a key line is taken as a key
 * press rather than printed.
 */
using System.Diagnostics;
using Xunit;

namespace Scaffold.Tests
{
    public class ExampleTests : PlayerTest
    {
        /// <summary>
        /// Runs the start program on this test's data folder with the lines as its standard input
        /// and returns what it printed.
        /// </summary>
        private string Example(string input)
        {
            var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            info.ArgumentList.Add(typeof(Example.Program).Assembly.Location);
            info.ArgumentList.Add(m_DataPath);
            using var process = Process.Start(info);
            process.StandardInput.Write(input);
            // Closing standard input tells the child it has all of its input once the lines are
            // written.
            process.StandardInput.Close();
            // Standard error is drained in the background so the child cannot stall on a full
            // error pipe while standard output is read to its end.
            process.StandardError.ReadToEndAsync();
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        [Fact]
        public void SettingsPersistAcrossRuns_KeyLinesPressKeys()
        {
            var first = Example("set g_language fr\n<F2>\n");
            Assert.Contains("[TopLeft] <color=orange><b>Log</b>", first);
            Assert.DoesNotContain("<F2>", first);

            // The second call starts a new process, so fr can only come from what the first run
            // kept.
            Assert.Contains("g_language</color> = <color=green>fr", Example("echo g_language\n"));
        }
    }
}
