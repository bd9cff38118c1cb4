using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scaffold.Debug
{
    /// <summary>
    /// ScriptableObject that stores all <c>Log</c> messages.
    /// </summary>
    public class LogEntries : ScriptableObject
    {
        #region Static Interface
        /// <summary>
        /// Gets the amount of log entries.
        /// </summary>
        public static int Count => Instance.m_Entries.Count;

        /// <summary>
        /// Gets all log entries.
        /// </summary>
        public static IEnumerable<LogEntry> All => Instance.m_Entries;

        /// <summary>
        /// Gets the amount of verbose log entries.
        /// </summary>
        public static int VerboseCount => Instance.m_VerboseCount;

        /// <summary>
        /// Gets the amount of message log entries.
        /// </summary>
        public static int MessageCount => Instance.m_MessageCount;

        /// <summary>
        /// Get the amount of important log entries.
        /// </summary>
        public static int ImportantCount => Instance.m_ImportantCount;

        /// <summary>
        /// Get the amount of warning log entries.
        /// </summary>
        public static int WarningCount => Instance.m_WarningCount;

        /// <summary>
        /// Get the amount of error log entries.
        /// </summary>
        public static int ErrorCount => Instance.m_ErrorCount;

        /// <summary>
        /// Gets the log entry at the given index.
        /// </summary>
        /// <param name="index">Index of the entry.</param>
        /// <returns>Returns the log entry at the given index.</returns>
        public static LogEntry Get(int index)
        {
            // An index outside the list yields a default LogEntry.
            return Instance.m_Entries.ElementAtOrDefault(index);
        }

        /// <summary>
        /// Clears all log entries.
        /// </summary>
        public static void Clear()
        {
            // Clearing an empty store does nothing and does not raise Cleared.
            if (Instance.m_Entries.Any())
            {
                Instance.m_Entries.Clear();

                // Every per-type counter must be reset together with the list, or the counts would
                // no longer match the entries.
                ms_Instance.m_VerboseCount = 0;
                ms_Instance.m_MessageCount = 0;
                ms_Instance.m_ImportantCount = 0;
                ms_Instance.m_WarningCount = 0;
                ms_Instance.m_ErrorCount = 0;

                // Raised only after the list and the counters have been reset.
                Cleared();
            }
        }

        /// <summary>
        /// Adds a log entry.
        /// </summary>
        /// <param name="entry">Log entry being added.</param>
        public static void Add(LogEntry entry)
        {
            // Keeps at most 1000 entries by dropping the oldest. The per-type counters are not
            // lowered on removal, so they count every entry added since the last clear.
            if (Instance.m_Entries.Count >= ms_MaxEntries)
            {
                Instance.m_Entries.RemoveAt(0);
            }

            // Ids keep increasing across clears and evictions, since the counter is static and
            // never reset.
            entry.Id = ms_NextEntryId++;
            Instance.m_Entries.Add(entry);

            // Error, AssertFail and Exception all count as errors. Other types change no counter.
            switch (entry.LogType)
            {
                case LogTypes.Verbose:
                    ms_Instance.m_VerboseCount++;
                    break;
                case LogTypes.Message:
                    ms_Instance.m_MessageCount++;
                    break;

                case LogTypes.Important:
                    ms_Instance.m_ImportantCount++;
                    break;

                case LogTypes.Warning:
                    ms_Instance.m_WarningCount++;
                    break;

                case LogTypes.Error:
                case LogTypes.AssertFail:
                case LogTypes.Exception:
                    ms_Instance.m_ErrorCount++;
                    break;
            }

            // Raised after the entry is stored and counted, so handlers already see the updated
            // Count.
            Added(entry);
        }

        /// <summary>
        /// Created lazily. An existing instance in memory is reused, found even when hidden, and
        /// only if there is none is a new one created.
        /// </summary>
        private static LogEntries Instance
        {
            get
            {
                if(ms_Instance == null)
                {
                    var instances = Resources.FindObjectsOfTypeAll<LogEntries>();
                    if (instances.Length > 0)
                    {
                        ms_Instance = instances.FirstOrDefault();
                    }

                    if (ms_Instance == null)
                    {
                        ms_Instance = ScriptableObject.CreateInstance<LogEntries>();
                    }
                }

                return ms_Instance;
            }
        }

        /// <summary>
        /// Event that triggers when all log messages have been cleared.
        /// </summary>
        public static event Action Cleared = delegate { };

        /// <summary>
        /// Event that triggers when a log entry has been added.
        /// </summary>
        public static event Action<LogEntry> Added = delegate { };

        private static LogEntries ms_Instance;
        private static int ms_NextEntryId = 0;
        #endregion // Static Interface

        #region Unity Events
        protected void Awake()
        {
            // Hidden and kept out of scene saves and unloads, so the log survives scene changes.
            hideFlags = HideFlags.HideAndDontSave;
        }

        protected void OnEnable()
        { }

        protected void OnDisable()
        { }
        #endregion // Unity Events

        #region Variables
        /// <summary>
        /// The list is created with this capacity, so eviction at the limit does not need to grow
        /// it.
        /// </summary>
        private const int ms_MaxEntries = 1000;

        // Serialize Information
        [SerializeField]
        private int m_VerboseCount = 0;

        [SerializeField]
        private int m_MessageCount = 0;

        [SerializeField]
        private int m_ImportantCount = 0;

        [SerializeField]
        private int m_WarningCount = 0;

        [SerializeField]
        private int m_ErrorCount = 0;

        [SerializeField]
        private List<LogEntry> m_Entries = new List<LogEntry>(ms_MaxEntries);
        #endregion // Variables
    }
}
