// Stand-in for the Unity engine, not the engine: the engine log, written to standard error.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception,
    }

    public static class Debug
    {
        public static void Log(object message, Object context = null) => Write(LogType.Log, message, context);

        public static void LogWarning(object message, Object context = null) => Write(LogType.Warning, message, context);

        public static void LogError(object message, Object context = null) => Write(LogType.Error, message, context);

        public static void LogException(Exception exception, Object context = null) => Write(LogType.Exception, exception, context);

        public static void Assert(bool condition, object message = null)
        {
            if (!condition)
            {
                Write(LogType.Assert, message ?? "Assertion failed", null);
            }
        }

        /// <summary>
        /// The context object is ignored here; Unity uses it to link the console entry to that
        /// object.
        /// </summary>
        private static void Write(LogType type, object message, Object context)
        {
            var text = message?.ToString() ?? "Null";
            System.Console.Error.WriteLine(type == LogType.Log ? text : $"{type}: {text}");
        }
    }
}
