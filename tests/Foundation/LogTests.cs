/*
 * Checks that Log calls add entries, with their type and message, to the shared Debug.LogEntries
 * store, with rising ids and an error count, and that Clear resets every count. The last three
 * entries are found by skipping Count - 3, because the store can already hold other entries.
 */
using System;
using System.Linq;
using Xunit;

namespace Scaffold.Tests
{
    public class LogTests : PlayerTest
    {
        [Fact]
        public void Log_AddsEntries_CountsErrors_ClearResets()
        {
            Log.Important("started");
            Log.Error("disk full", this);
            Log.Exception(new InvalidOperationException("boom"));

            var last = Debug.LogEntries.All.Skip(Debug.LogEntries.Count - 3).ToArray();
            Assert.Equal(new[] { (LogTypes.Important, "started"), (LogTypes.Error, "disk full"), (LogTypes.Exception, "InvalidOperationException: boom") },
                last.Select(e => (e.LogType, e.Message)));
            Assert.True(last[0].Id < last[1].Id && last[1].Id < last[2].Id);
            // At least two errors, so both the error and the exception are counted as errors.
            Assert.True(Debug.LogEntries.ErrorCount >= 2);

            Debug.LogEntries.Clear();
            Assert.Equal((0, 0, 0), (Debug.LogEntries.Count, Debug.LogEntries.ErrorCount, Debug.LogEntries.ImportantCount));
        }
    }
}
