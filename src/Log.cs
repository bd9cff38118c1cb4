using System.Diagnostics;

namespace Scaffold
{
    /// <summary>
    /// Writes each message to the engine log and adds it to <see cref="Debug.LogEntries"/>, the
    /// only place entries come from. Errors and warnings are compiled in only where
    /// SCAFFOLD_LOG_ERROR and SCAFFOLD_LOG_WARNING are defined; the other kinds always are.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Marker some callers pass as the last argument. It carries no data and changes nothing.
        /// </summary>
        public struct Redirect
        {
        }

        /// <summary>
        /// Logs an error.
        /// </summary>
        /// <param name="message">Text of the entry.</param>
        /// <param name="context">Object the message is about; a Unity object is handed to the engine log.</param>
        /// <param name="context2">Second object, handed to the engine log when the first is not a Unity object.</param>
        /// <param name="redirect">Unused marker.</param>
        [Conditional("SCAFFOLD_LOG_ERROR")]
        public static void Error(string message, object context = null, object context2 = null, Redirect redirect = default)
        {
            UnityEngine.Debug.LogError(message, ToUnityObject(context, context2));
            Add(LogTypes.Error, message);
        }

        /// <summary>
        /// Logs a warning.
        /// </summary>
        /// <param name="message">Text of the entry.</param>
        /// <param name="context">Object the message is about; a Unity object is handed to the engine log.</param>
        /// <param name="context2">Second object, handed to the engine log when the first is not a Unity object.</param>
        /// <param name="redirect">Unused marker.</param>
        [Conditional("SCAFFOLD_LOG_WARNING")]
        public static void Warning(string message, object context = null, object context2 = null, Redirect redirect = default)
        {
            UnityEngine.Debug.LogWarning(message, ToUnityObject(context, context2));
            Add(LogTypes.Warning, message);
        }

        /// <summary>
        /// Logs a message that stands out from ordinary ones.
        /// </summary>
        /// <param name="message">Text of the entry.</param>
        /// <param name="context">Object the message is about; a Unity object is handed to the engine log.</param>
        /// <param name="context2">Second object, handed to the engine log when the first is not a Unity object.</param>
        public static void Important(string message, object context = null, object context2 = null)
        {
            UnityEngine.Debug.Log(message, ToUnityObject(context, context2));
            Add(LogTypes.Important, message);
        }

        /// <summary>
        /// Logs a failed assertion. The engine log shows it as an error.
        /// </summary>
        /// <param name="message">Text of the entry.</param>
        /// <param name="context">Object the assertion is about.</param>
        public static void AssertFail(string message, object context = null)
        {
            UnityEngine.Debug.LogError(message, ToUnityObject(context, null));
            Add(LogTypes.AssertFail, message);
        }

        /// <summary>
        /// Logs an exception. The entry text is the exception's type name and message.
        /// </summary>
        /// <param name="exception">The exception caught.</param>
        /// <param name="context">Object the exception is about.</param>
        public static void Exception(System.Exception exception, object context = null)
        {
            UnityEngine.Debug.LogException(exception, ToUnityObject(context, null));
            Add(LogTypes.Exception, exception.GetType().Name + ": " + exception.Message);
        }

        private static UnityEngine.Object ToUnityObject(object context, object context2)
        {
            return context as UnityEngine.Object ?? context2 as UnityEngine.Object;
        }

        private static void Add(LogTypes logType, string message)
        {
            Debug.LogEntries.Add(new Debug.LogEntry
            {
                LogType = logType,
                Message = message,
                Time = UnityEngine.Time.realtimeSinceStartup,
            });
        }
    }
}
