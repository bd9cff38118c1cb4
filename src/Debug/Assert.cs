using System;
using System.Diagnostics;
using System.Linq;
using Scaffold.Platform;
using Object = UnityEngine.Object;

namespace Scaffold.Debug
{
    /// <summary>
    /// A high-level assertion class used to verify that assumpitions are correct at any given time. 
    /// This class is stripped from release builds unless <c>SCAFFOLD_ASSERT</c> is explicitly defined.
    /// </summary>
    [DebuggerStepThrough]
    public static class Assert
    {
        /// <summary>
        /// Gets or sets whether dialogs should be suppressed.
        /// </summary>
        public static bool SuppressDialogs = false;

        /// <summary>
        /// Gets or sets whether to throw NUnit exceptions.
        /// </summary>
        public static bool ThrowNUnitExceptions = false;

        /// <summary>
        /// Set by "Ignore All" in the dialog, and it stays set for the rest of the session. From
        /// then on failures are still logged but no dialog opens.
        /// </summary>
        private static bool ms_IgnoreAll;

        /// <summary>
        /// Signals an assert failure.
        /// </summary>
        /// <param name="message">String describing the assertation that failed.</param>
        /// <param name="context">The context for this assertion.</param>
        [Conditional("UNITY_EDITOR")]
        [Conditional("SCAFFOLD_ASSERT")]
        public static void Fail(string message, object context = null)
        {
            // The trace is built with file info so the location can show a file and line number.
            var trace = new StackTrace(true);
            var frames = trace.GetFrames();
            // Takes the first frame outside Assert, so the reported location is the caller's line
            // rather than this class.
            var frame = frames?.First(f => f.GetMethod().DeclaringType != typeof(Assert));
            var location = GetLocation(frame);

            // The failure is always logged. A context that is not a Unity Object is passed as
            // null.
            Log.AssertFail(message + " | " + location, context as Object);

            // A test run asks for the failure as an exception, which fails the running test.
            if(ThrowNUnitExceptions)
            {
                throw new NUnit.Framework.AssertionException(message + " | " + location);
            }

            // Logging happens before the dialog and does not depend on it, so suppressing dialogs
            // only removes the popup.
            if(SuppressDialogs == false)
            {
                DisplayMessageBox(frame, location, message);
            }
        }

        /// <summary>
        /// Formats the location as "Type::Method() (at path:line)".
        /// </summary>
        private static string GetLocation(StackFrame frame)
        {
            var filename = GetRelativePath(frame.GetFileName());
            var method = frame.GetMethod();
            var line = frame.GetFileLineNumber();

            return $"{method.DeclaringType?.Name}::{method.Name}() (at {filename}:{line})";
        }

        /// <summary>
        /// Paths under Application.dataPath are rewritten to start with "Assets". Backslashes are
        /// turned into forward slashes first so the prefix comparison works on Windows paths. Any
        /// other path is returned with forward slashes, unchanged otherwise.
        /// </summary>
        private static string GetRelativePath(string absolutePath)
        {
            // A null or empty path is returned as it is.
            if(string.IsNullOrEmpty(absolutePath) == false)
            {
                // Make the directory path this application is running from.
                var applicationDirectory = UnityEngine.Application.dataPath;

                // Make the file absolute path.
                absolutePath = absolutePath.Replace('\\', '/');

                // Check if the file path is inside this projects directory.
                if(absolutePath.StartsWith(applicationDirectory, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Return the file path relative to this project.
                    return "Assets" + absolutePath.Substring(applicationDirectory.Length);
                }
            }

            // Path is outside this project, simply return it.
            return absolutePath;
        }

        /// <summary>
        /// Shows a blocking dialog with the message and the location.
        /// </summary>
        private static void DisplayMessageBox(StackFrame frame, string location, string message)
        {
            if (ms_IgnoreAll)
            { 
                return;
            }

            var sb = new System.Text.StringBuilder();
            sb.AppendLine(message);
            sb.AppendLine();
            sb.AppendLine(location);

            // The button index follows the order given: 0 is Continue and 1 is Ignore All. Any
            // other result just continues.
            switch (MessageBox.Show(MessageBox.Icons.Error, "Assert Failed", sb.ToString(), "Continue", "Ignore All", null))
            {
                case 1:
                    ms_IgnoreAll = true;
                    break;
            }
        }

        [Conditional("UNITY_EDITOR")]
        private static void OpenCodeEditor(StackFrame frame)
        {
        }

        /// <summary>
        /// Assert that <paramref name="value"/> is <c>true</c>.
        /// </summary>
        /// <param name="value">Value that should be <c>true</c>.</param>
        /// <param name="context">The context for this assertion.</param>
        /// <param name="message">Optional string describing the assertation that failed.</param>
        [Conditional("UNITY_EDITOR")]
        [Conditional("SCAFFOLD_ASSERT")]
        [UnityEngine.HideInCallstack]
        public static void That(bool value, object context = null, string message = null)
        {
            // That and IsTrue behave the same. Every check here compiles away unless UNITY_EDITOR
            // or SCAFFOLD_ASSERT is defined, and that includes evaluating its arguments at the
            // call site.
            if(value == false)
            {
                message = message ?? "Value should be 'true'.";
                Fail(message, context);
            }
        }

        /// <summary>
        /// Assert that <paramref name="value"/> is <c>true</c>.
        /// </summary>
        /// <param name="value">Value that should be <c>true</c>.</param>
        /// <param name="context">The context for this assertion.</param>
        /// <param name="message">Optional string describing the assertation that failed.</param>
        [Conditional("UNITY_EDITOR")]
        [Conditional("SCAFFOLD_ASSERT")]
        [UnityEngine.HideInCallstack]
        public static void IsTrue(bool value, object context = null, string message = null)
        {
            if (value == false)
            {
                message = message ?? "Value should be 'true'.";
                Fail(message, context);
            }
        }

        /// <summary>
        /// Assert that <paramref name="value"/> is <c>false</c>.
        /// </summary>
        /// <param name="value">Value that should be <c>false</c>.</param>
        /// <param name="context">The context for this assertion.</param>
        /// <param name="message">Optional string describing the assertation that failed.</param>
        [Conditional("UNITY_EDITOR")]
        [Conditional("SCAFFOLD_ASSERT")]
        [UnityEngine.HideInCallstack]
        public static void IsFalse(bool value, object context = null, string message = null)
        {
            if (value == true)
            {
                message = message ?? "Value should be 'false'.";
                Fail(message, context);
            }
        }

        /// <summary>
        /// Assert that <paramref name="value1"/> and <paramref name="value2"/> are approximately equal.
        /// </summary>
        /// <param name="value1">First value.</param>
        /// <param name="value2">Second value.</param>
        /// <param name="context">The context for this assertion.</param>
        /// <param name="message">Optional string describing the assertation that failed.</param>
        [Conditional("UNITY_EDITOR")]
        [Conditional("SCAFFOLD_ASSERT")]
        [UnityEngine.HideInCallstack]
        public static void AreApproximatelyEqual(float value1, float value2, object context = null, string message = null)
        {
            // Uses Mathf.Approximately, which allows a small relative tolerance, not an exact
            // float compare.
            if (UnityEngine.Mathf.Approximately(value1, value2) == false)
            {
                message = message ?? $"Value '{value1}' should be approximately equal to '{value2}'.";
                Fail(message, context);
            }
        }

        /// <summary>
        /// Assert that <paramref name="value1"/> and <paramref name="value2"/> are not approximately equal.
        /// </summary>
        /// <param name="value1">First value.</param>
        /// <param name="value2">Second value.</param>
        /// <param name="context">The context for this assertion.</param>
        /// <param name="message">Optional string describing the assertation that failed.</param>
        [Conditional("UNITY_EDITOR")]
        [Conditional("SCAFFOLD_ASSERT")]
        [UnityEngine.HideInCallstack]
        public static void AreNotApproximatelyEqual(float value1, float value2, object context = null, string message = null)
        {
            if (UnityEngine.Mathf.Approximately(value1, value2) == true)
            {
                message = message ?? $"Value '{value1}' should not be approximately equal to '{value2}'.";
                Fail(message, context);
            }
        }

        /// <summary>
        /// Assert that <paramref name="obj1"/> references the same object as <paramref name="obj2"/>.
        /// </summary>
        /// <typeparam name="T">Type of the objects being compared.</typeparam>
        /// <param name="obj1">First object.</param>
        /// <param name="obj2">Second object.</param>
        /// <param name="context">The context for this assertion.</param>
        /// <param name="message">Optional string describing the assertation that failed.</param>
        [Conditional("UNITY_EDITOR")]
        [Conditional("SCAFFOLD_ASSERT")]
        [UnityEngine.HideInCallstack]
        public static void AreSame<T>(T obj1, T obj2, object context = null, string message = null) where T : class
        {
            // Compares references only, so two equal but distinct instances fail this check. Two
            // nulls pass.
            if (ReferenceEquals(obj1, obj2) == false)
            {
                message = message ?? $"Value '{obj1}' should be the same instance as '{obj2}'.";
                Fail(message, context);
            }
        }

        /// <summary>
        /// Assert that <paramref name="obj1"/> references a different object from <paramref name="obj2"/>.
        /// </summary>
        /// <typeparam name="T">Type of the objects being compared.</typeparam>
        /// <param name="obj1">First object.</param>
        /// <param name="obj2">Second object.</param>
        /// <param name="context">The context for this assertion.</param>
        /// <param name="message">Optional string describing the assertation that failed.</param>
        [Conditional("UNITY_EDITOR")]
        [Conditional("SCAFFOLD_ASSERT")]
        [UnityEngine.HideInCallstack]
        public static void AreNotSame<T>(T obj1, T obj2, object context = null, string message = null) where T : class
        {
            if (ReferenceEquals(obj1, obj2) == true)
            {
                message = message ?? $"Value '{obj1}' should not be the same instance as '{obj2}'.";
                Fail(message, context);
            }
        }

        /// <summary>
        /// Assert that <paramref name="obj1"/> and <paramref name="obj2"/> are equal.
        /// </summary>
        /// <typeparam name="T">Type of the objects being compared.</typeparam>
        /// <param name="obj1">First object.</param>
        /// <param name="obj2">Second object.</param>
        /// <param name="context">The context for this assertion.</param>
        /// <param name="message">Optional string describing the assertation that failed.</param>
        [Conditional("UNITY_EDITOR")]
        [Conditional("SCAFFOLD_ASSERT")]
        [UnityEngine.HideInCallstack]
        public static void AreEqual<T>(T obj1, T obj2, object context = null, string message = null)
        {
            // Uses object.Equals, so two nulls are equal and value types are compared through
            // their Equals method.
            if (object.Equals(obj1, obj2) == false)
            {
                message = message ?? $"Value '{obj1}' should be equal to '{obj2}'.";
                Fail(message, context);
            }
        }

        /// <summary>
        /// Assert that <paramref name="obj1"/> and <paramref name="obj2"/> are not equal.
        /// </summary>
        /// <typeparam name="T">Type of the objects being compared.</typeparam>
        /// <param name="obj1">First object.</param>
        /// <param name="obj2">Second object.</param>
        /// <param name="context">The context for this assertion.</param>
        /// <param name="message">Optional string describing the assertation that failed.</param>
        [Conditional("UNITY_EDITOR")]
        [Conditional("SCAFFOLD_ASSERT")]
        [UnityEngine.HideInCallstack]
        public static void AreNotEqual<T>(T obj1, T obj2, object context = null, string message = null)
        {
            if (object.Equals(obj1, obj2) == true)
            {
                message = message ?? $"Value '{obj1}' should not be equal to '{obj2}'.";
                Fail(message, context);
            }
        }

        /// <summary>
        /// Assert that <paramref name="obj"/> is <c>null</c>.
        /// </summary>
        /// <param name="obj">Value that should be <c>null</c>.</param>
        /// <param name="context">The context for this assertion.</param>
        /// <param name="message">Optional string describing the assertation that failed.</param>
        [Conditional("UNITY_EDITOR")]
        [Conditional("SCAFFOLD_ASSERT")]
        [UnityEngine.HideInCallstack]
        public static void IsNull(object obj, object context = null, string message = null)
        {
            // Uses the C# null check. A destroyed Unity object passed as object still counts as
            // non-null here.
            if (obj != null)
            {
                message = message ?? $"Value '{obj}' should be null.";
                Fail(message, context);
            }
        }

        /// <summary>
        /// Assert that <paramref name="obj"/> is not <c>null</c>.
        /// </summary>
        /// <param name="obj">Value that should not be <c>null</c>.</param>
        /// <param name="context">The context for this assertion.</param>
        /// <param name="message">Optional string describing the assertation that failed.</param>
        [Conditional("UNITY_EDITOR")]
        [Conditional("SCAFFOLD_ASSERT")]
        [UnityEngine.HideInCallstack]
        public static void IsNotNull(object obj, object context = null, string message = null)
        {
            if (obj == null)
            {
                message = message ?? "Value should not be null.";
                Fail(message, context);
            }
        }

        /// <summary>
        /// Assert that <paramref name="obj"/> is of type <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">Type of the object being compared.</typeparam>
        /// <param name="obj">Object being compared.</param>
        /// <param name="context">The context for this assertion.</param>
        /// <param name="message">Optional string describing the assertation that failed.</param>
        [Conditional("UNITY_EDITOR")]
        [Conditional("SCAFFOLD_ASSERT")]
        [UnityEngine.HideInCallstack]
        public static void IsType<T>(object obj, object context = null, string message = null)
        {
            // A null obj always fails, because "is" is false for null.
            if (obj is T == false)
            {
                message = message ?? $"Object '{obj}' should be of type '{typeof(T)}'.";
                Fail(message, context);
            }
        }

        /// <summary>
        /// Assert that <paramref name="str"/> is <c>null</c> or empty.
        /// </summary>
        /// <param name="str">String that should be <c>null</c> or empty.</param>
        /// <param name="context">The context for this assertion.</param>
        /// <param name="message">Optional string describing the assertation that failed.</param>
        [Conditional("UNITY_EDITOR")]
        [Conditional("SCAFFOLD_ASSERT")]
        [UnityEngine.HideInCallstack]
        public static void IsNullOrEmpty(string str, object context = null, string message = null)
        {
            // The failing string is added to the default message to help diagnose it.
            if (string.IsNullOrEmpty(str) == false)
            {
                message = message ?? "String should be null or empty.\n" +
                                        $"String: '{str}'";
                Fail(message, context);
            }
        }

        /// <summary>
        /// Assert that <paramref name="str"/> is not <c>null</c> or empty.
        /// </summary>
        /// <param name="str">String that should not be <c>null</c> or empty.</param>
        /// <param name="context">The context for this assertion.</param>
        /// <param name="message">Optional string describing the assertation that failed.</param>
        [Conditional("UNITY_EDITOR")]
        [Conditional("SCAFFOLD_ASSERT")]
        [UnityEngine.HideInCallstack]
        public static void IsNotNullOrEmpty(string str, object context = null, string message = null)
        {
            if (string.IsNullOrEmpty(str) == true)
            {
                message = message ?? "String should not be null or empty.\n" +
                                        $"String: '{str}'";
                Fail(message, context);
            }
        }

        /// <summary>
        /// Assert that <paramref name="str"/> is <c>null</c> or whitespace.
        /// </summary>
        /// <param name="str">String that should be <c>null</c> or whitespace.</param>
        /// <param name="context">The context for this assertion.</param>
        /// <param name="message">Optional string describing the assertation that failed.</param>
        [Conditional("UNITY_EDITOR")]
        [Conditional("SCAFFOLD_ASSERT")]
        [UnityEngine.HideInCallstack]
        public static void IsNullOrWhiteSpace(string str, object context = null, string message = null)
        {
            // Whitespace-only strings count as empty for both whitespace checks.
            if (string.IsNullOrWhiteSpace(str) == false)
            {
                message = message ?? "String should be null or whitespace.\n" +
                                        $"String: '{str}'";
                Fail(message, context);
            }
        }

        /// <summary>
        /// Assert that <paramref name="str"/> is not <c>null</c> or whitespace.
        /// </summary>
        /// <param name="str">String that should not be <c>null</c> or whitespace.</param>
        /// <param name="context">The context for this assertion.</param>
        /// <param name="message">Optional string describing the assertation that failed.</param>
        [Conditional("UNITY_EDITOR")]
        [Conditional("SCAFFOLD_ASSERT")]
        [UnityEngine.HideInCallstack]
        public static void IsNotNullOrWhiteSpace(string str, object context = null, string message = null)
        {
            if (string.IsNullOrWhiteSpace(str) == true)
            {
                message = message ?? "String should not be null or whitespace.\n" +
                                        $"String: '{str}'";
                Fail(message, context);
            }
        }
    }
}
