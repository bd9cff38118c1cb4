using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace Scaffold.Debug
{
    /// <summary>
    /// Helper methods for parsing and formatting stack traces.
    /// </summary>
    public static class StackTraceHelper
    {
        /// <summary>
        /// Information about a single parsed stack frame.
        /// </summary>
        public struct StackFrameInfo
        {
            /// <summary>
            /// Gets or sets the full function signature.
            /// </summary>
            public string Function { get; set; }

            /// <summary>
            /// Gets or sets the namespace of the function.
            /// </summary>
            public string Namespace { get; set; }

            /// <summary>
            /// Gets or sets the class of the function.
            /// </summary>
            public string FunctionClass { get; set; }

            /// <summary>
            /// Gets or sets the name of the function.
            /// </summary>
            public string FunctionName { get; set; }

            /// <summary>
            /// Gets or sets the parameters of the function.
            /// </summary>
            public string Parameters { get; set; }

            /// <summary>
            /// Gets or sets the file name.
            /// </summary>
            public string Filename { get; set; }

            /// <summary>
            /// Gets or sets the line number.
            /// </summary>
            public int Line { get; set; }
        }

        /// <summary>
        /// Parses the stack frames from the given stack trace text.
        /// </summary>
        /// <param name="trace">Stack trace text being parsed.</param>
        /// <returns>Returns the parsed stack frames.</returns>
        public static IEnumerable<StackFrameInfo> GetStackFrames(string trace)
        {
            // A null, empty or whitespace trace yields no frames.
            if (string.IsNullOrWhiteSpace(trace))
            {
                yield break;
            }

            // Splits on "\n" only, so a trailing "\r" stays on the line. No pattern needs the end
            // of the line, so the match is not affected.
            var lines = trace.Split("\n", StringSplitOptions.None);
            foreach (var line in lines)
            {
                // The first pattern that matches wins, and the rest are skipped for that line.
                // Lines that match no pattern are dropped.
                foreach (var pattern in ms_FramePatterns)
                {
                    var match = Regex.Match(line, pattern, RegexOptions.IgnoreCase);
                    if (match.Success == false)
                    {
                        continue;
                    }

                    var function = match.Groups["function"].Value;
                    // Paths are normalised to forward slashes, the same as in Assert.
                    var filename = match.Groups["filename"].Value?.Replace('\\', '/');
                    // The line group is only one or more digits, so parsing it yields a plain
                    // integer.
                    var lineNumber = int.Parse(match.Groups["line"].Value);

                    // Removes "[[...]]" generic assembly blocks before splitting the signature, so
                    // dots inside them do not break it into wrong parts.
                    function = StripAssemblyInfo(function);
                    // When the signature does not parse, the namespace, class, name and parameters
                    // stay null, but the frame is still returned.
                    TryParseSignature(function, out var @namespace, out var @class, out var functionName, out var parameters);

                    yield return new StackFrameInfo
                    {
                        Function = function,
                        Namespace = @namespace,
                        FunctionClass = @class,
                        FunctionName = functionName,
                        Parameters = parameters,
                        Filename = filename,
                        Line = lineNumber
                    };
                    break;
                }
            }
        }

        /// <summary>
        /// Formats all frames of the given stack trace.
        /// </summary>
        /// <param name="trace">Stack trace being formatted.</param>
        /// <returns>Returns the formatted stack trace, or <c>null</c> if it has no frames.</returns>
        public static string Format(StackTrace trace)
        {
            // A null trace, or one without frames, returns null rather than an empty string.
            var frames = trace?.GetFrames();
            if (frames == null)
            {
                return null;
            }

            // Every Format overload shares one static builder. The lock keeps calls on different
            // threads from mixing their output.
            lock (ms_StringBuilder)
            {
                ms_StringBuilder.Clear();
                foreach (var frame in frames)
                {
                    Format(frame, ms_StringBuilder);
                    ms_StringBuilder.AppendLine();
                }

                return ms_StringBuilder.ToString();
            }
        }

        /// <summary>
        /// Formats the given stack frames.
        /// </summary>
        /// <param name="frames">Stack frames being formatted.</param>
        /// <returns>Returns the formatted stack frames, or <c>null</c> if there are none.</returns>
        public static string Format(IEnumerable<StackFrame> frames)
        {
            if (frames == null)
            {
                return null;
            }

            lock (ms_StringBuilder)
            {
                ms_StringBuilder.Clear();
                foreach (var frame in frames)
                {
                    Format(frame, ms_StringBuilder);
                    ms_StringBuilder.AppendLine();
                }

                return ms_StringBuilder.ToString();
            }
        }

        /// <summary>
        /// Formats the given stack frame.
        /// </summary>
        /// <param name="frame">Stack frame being formatted.</param>
        /// <returns>Returns the formatted stack frame.</returns>
        public static string Format(StackFrame frame)
        {
            lock (ms_StringBuilder)
            {
                ms_StringBuilder.Clear();
                Format(frame, ms_StringBuilder);
                return ms_StringBuilder.ToString();
            }
        }

        /// <summary>
        /// Example: "List`1[[System.Int32, mscorlib]].Add" becomes "List`1.Add". Each bracketed
        /// block is removed up to its own closing bracket, so parts between two blocks stay.
        /// </summary>
        private static string StripAssemblyInfo(string function)
        {
            return new Regex(@"\[(?=\[)(?>[^\[\]]+|\[(?<n>)|\](?<-n>))*(?(n)(?!))\]").Replace(function, string.Empty);
        }

        /// <summary>
        /// Writes a frame in .NET style, for example "   at NS.Type.Method&lt;T&gt;(Int32 x) in
        /// path:line 12". Frames without a method write nothing, and the caller still adds the
        /// newline.
        /// </summary>
        private static void Format(StackFrame frame, StringBuilder sb)
        {
            var method = frame.GetMethod();
            if (method == null)
            {
                return;
            }

            sb.Append("   at ");

            var declaringType = method.DeclaringType;
            if (declaringType != null)
            {
                // Nested types use "+" in FullName, and it is shown as "." to match the trace
                // style.
                sb.Append(declaringType.FullName?.Replace('+', '.'));
                sb.Append(".");
            }

            sb.Append(method.Name);

            // Generic arguments use their short names, joined with "," and no space, such as
            // "<T,U>".
            if (method is MethodInfo methodInfo && method.IsGenericMethod)
            {
                var genericArguments = methodInfo.GetGenericArguments();
                sb.Append("<");
                var firstArgument = true;
                for (var i = 0; i < genericArguments.Length; i++)
                {
                    if (firstArgument == false)
                    {
                        sb.Append(",");
                    }
                    else
                    {
                        firstArgument = false;
                    }

                    sb.Append(genericArguments[i].Name);
                }
                sb.Append(">");
            }

            sb.Append("(");
            var firstParameter = true;
            foreach (var parameter in method.GetParameters())
            {
                if (firstParameter == false)
                {
                    sb.Append(", ");
                }
                else
                {
                    firstParameter = false;
                }

                // Parameter types use their short names, such as "Int32" rather than
                // "System.Int32".
                sb.Append(parameter.ParameterType.Name + " " + parameter.Name);
            }
            sb.Append(")");

            // An IL offset of -1 means there is no location information, so no file part is
            // written.
            if (frame.GetILOffset() == -1)
            {
                return;
            }

            // Any exception while getting or converting the file name is swallowed, and the file
            // part is then left out.
            string fileName = null;
            try
            {
                fileName = frame.GetFileName();
                fileName = PathHelper.FullPathToRelativePath(fileName);
            }
            catch
            {
            }

            if (fileName != null)
            {
                sb.Append($" in {fileName}:line {frame.GetFileLineNumber()}");
            }
        }

        /// <summary>
        /// Example: "Scaffold.Debug.Assert.Fail(string)" gives namespace "Scaffold.Debug", class
        /// "Assert", function "Fail" and parameters "(string)". The namespace is optional, but a
        /// class part is required.
        /// </summary>
        internal static bool TryParseSignature(string signature, out string @namespace, out string @class, out string function, out string parameters)
        {
            // The namespace match is lazy and the function may not contain a dot, so the last two
            // dotted names before "(" become the class and the function.
            const string pattern = @"^((?<namespace>.+?)\.)?((?<class>[^\.]+?)\.)(?<function>(\.?)[^.]+)(?<parameters>\(.*\))$";

            var match = Regex.Match(signature, pattern);
            if (match.Success)
            {
                @namespace = match.Groups["namespace"].Value;
                @class = match.Groups["class"].Value;
                function = match.Groups["function"].Value;
                parameters = match.Groups["parameters"].Value;
                return true;
            }

            @namespace = null;
            @class = null;
            function = null;
            parameters = null;
            return false;
        }

        /// <summary>
        /// Recognised forms are .NET " at F in file:line N", Unity "F (at file:N)", and a
        /// file:line:column form with no function group.
        /// </summary>
        private static readonly string[] ms_FramePatterns =
        {
            @" at (?<function>.*) in (?<filename>.*):line (?<line>\d+)",
            @"(?<function>.*) \(at (?<filename>.*):(?<line>\d+)\)",
            @" at offset (\d+) in file:line:column (?<filename>.+):(?<line>\d+):(?<column>\d+)"
        };

        private static readonly StringBuilder ms_StringBuilder = new StringBuilder();
    }
}
