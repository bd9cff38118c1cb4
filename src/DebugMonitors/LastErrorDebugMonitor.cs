/*
 * Shows the message of the most recent error-level log entry. The monitor subscribes to
 * LogEntries' Added and Cleared events on start and unsubscribes on destroy. It keeps only the
 * latest Error, AssertFail or Exception entry, and a clear resets it. Until such an entry arrives,
 * the label reads "No errors".
 */
using Scaffold.Debug;
using UnityEngine;

namespace Scaffold.DebugMonitors
{
    [AddComponentMenu("Scaffold/Debug Monitors/Last Error Debug Monitor")]
    internal sealed class LastErrorDebugMonitor : BaseDebugMonitor
    {
        #region ADebugMonitor Implementation
        public override string Id => "lasterror";
        public override string Title => "Last Error";

        protected override void OnStart()
        {
            base.OnStart();

            LogEntries.Added += LogEntries_Added;
            LogEntries.Cleared += LogEntries_Cleared;
        }

        protected override void OnDestroyed()
        {
            base.OnDestroyed();

            // LogEntries' events are static, so without unsubscribing they would keep invoking
            // this destroyed component.
            LogEntries.Added -= LogEntries_Added;
            LogEntries.Cleared -= LogEntries_Cleared;
        }

        protected override string GetLabel(Config config)
        {
            if (m_Error.HasValue == false)
            {
                return "No errors";
            }

            return m_Error.Value.Message;
        }
        #endregion // ADebugMonitor Implementation

        #region LogEntries Callbacks
        private void LogEntries_Added(LogEntry entry)
        {
            // Verbose, Message, Important and Warning entries leave the stored error unchanged.
            // These three cases match the types LogEntries counts as errors.
            switch (entry.LogType)
            {
                case LogTypes.Error:
                case LogTypes.AssertFail:
                case LogTypes.Exception:
                    m_Error = entry;
                    break;
            }
        }

        private void LogEntries_Cleared()
        {
            m_Error = null;
        }
        #endregion // LogEntries Callbacks
        
        #region Variables
        /// <summary>
        /// Nullable, so "nothing since start or the last clear" can be told apart from a stored
        /// entry.
        /// </summary>
        private LogEntry? m_Error;
        #endregion // Variables
    }
}
