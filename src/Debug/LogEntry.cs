using System;
using UnityEngine;

namespace Scaffold.Debug
{
    /// <summary>
    /// One message kept by <see cref="LogEntries"/>.
    /// </summary>
    [Serializable]
    public struct LogEntry
    {
        /// <summary>
        /// Gets or sets the id, which <see cref="LogEntries.Add"/> assigns in increasing order.
        /// </summary>
        public int Id { get => m_Id; set => m_Id = value; }

        /// <summary>
        /// Gets or sets the severity.
        /// </summary>
        public LogTypes LogType { get => m_LogType; set => m_LogType = value; }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public string Message { get => m_Message; set => m_Message = value; }

        /// <summary>
        /// Gets or sets the real time in seconds since startup at which the entry was logged.
        /// </summary>
        public float Time { get => m_Time; set => m_Time = value; }

        [SerializeField]
        private int m_Id;

        [SerializeField]
        private LogTypes m_LogType;

        [SerializeField]
        private string m_Message;

        [SerializeField]
        private float m_Time;
    }
}
