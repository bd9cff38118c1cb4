/*
 * Wraps text in rich text tags for the console: bold, italic, one colour per method, and a size
 * two steps above or below the current one. Success and Error reuse the green and red wrappers.
 * None of the methods escapes the text, so tags inside it still take effect.
 */
using UnityEngine;

namespace Scaffold.Console
{
    internal class ConsoleFormatter : IConsoleFormatter
    {
        public string Success(string text)
            => Green(text);

        public string Error(string text)
            => Red(text);

        public string Bold(string text)
            => "<b>" + text + "</b>";

        public string Italic(string text)
            => "<i>" + text + "</i>";

        public string White(string text)
            => "<color=white>" + text + "</color>";

        public string Red(string text)
            => "<color=red>" + text + "</color>";

        public string Green(string text)
            => "<color=green>" + text + "</color>";

        public string Yellow(string text)
            => "<color=yellow>" + text + "</color>";

        public string Blue(string text)
            => "<color=blue>" + text + "</color>";

        public string Magenta(string text)
            => "<color=magenta>" + text + "</color>";

        public string Grey(string text)
            => "<color=grey>" + text + "</color>";

        /// <summary>
        /// The size is relative and is added to the current size.
        /// </summary>
        public string Large(string text)
            => "<size=+2>" + text + "</size>";

        public string Small(string text)
            => "<size=-2>" + text + "</size>";
    }
}
