using System;
using System.Linq;

namespace Scaffold
{
    /// <summary>
    /// Helpers for enums.
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// Orders for <see cref="GetNames{T}"/>.
        /// </summary>
        public enum SortModes
        {
            /// <summary>
            /// By underlying value.
            /// </summary>
            Value,

            /// <summary>
            /// Alphabetically.
            /// </summary>
            Name,
        }

        /// <summary>
        /// Parses a member name, ignoring case. Text that is not a defined member gives the
        /// default value.
        /// </summary>
        public static T Parse<T>(string text, T defaultValue) where T : struct, Enum
        {
            return Enum.TryParse(text, true, out T value) && Enum.IsDefined(value) ? value : defaultValue;
        }

        /// <summary>
        /// Gets the member names in the given order.
        /// </summary>
        public static string[] GetNames<T>(SortModes sortMode) where T : struct, Enum
        {
            var names = Enum.GetNames<T>();
            return sortMode == SortModes.Name ? names.OrderBy(n => n, StringComparer.Ordinal).ToArray() : names;
        }
    }
}
