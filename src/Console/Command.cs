/*
 * Immutable parsed console command made of an id and an optional snapshot of its parameters, with
 * typed accessors that read one parameter by position. Each TryGet method returns false for a
 * missing or null parameter and for text the target type cannot parse.
 */
using System.Collections.Generic;
using System.Linq;

namespace Scaffold.Console
{
    public readonly struct Command
    {
        private readonly string m_CommandId;
        private readonly string?[]? m_Parameters;

        public Command(string commandId, IEnumerable<string?>? parameters = null)
        {
            m_CommandId = commandId;
            // ToArray takes a copy, so later changes to the source sequence do not affect the
            // command; a null sequence gives zero parameters.
            m_Parameters = parameters?.ToArray();
        }

        public string CommandId => m_CommandId;
        public int NumParameters => m_Parameters?.Length ?? 0;
        public IEnumerable<string?>? Parameters => m_Parameters;

        /// <summary>
        /// True for 0 &lt;= index &lt; NumParameters, even when the parameter at that index is
        /// null.
        /// </summary>
        public bool HasParameter(int index) => index >= 0 && index < NumParameters;
        /// <summary>
        /// An index out of range, or a command without parameters, gives null.
        /// </summary>
        public string? GetParameter(int index) => m_Parameters?.ElementAtOrDefault(index);

        public bool TryGetStringParameter(int index, out string? value)
        {
            value = GetParameter(index);
            return value != null;
        }

        public bool TryGetBoolParameter(int index, out bool value)
        {
            string? strValue = GetParameter(index);
            if (strValue == null)
            {
                value = false;
                return false;
            }

            // Case-insensitive: "TRUE" and "True" both parse as true, while "yes" fails.
            strValue = strValue.ToLowerInvariant();
            switch (strValue)
            {
                case "1":
                case "true":
                    value = true;
                    return true;
                case "0":
                case "false":
                    value = false;
                    return true;
                default:
                    value = false;
                    return false;
            }
        }

        public bool TryGetIntParameter(int index, out int value)
        {
            string? strValue = GetParameter(index);
            if (strValue == null)
            {
                value = 0;
                return false;
            }

            // Uses the current culture. Out-of-range text such as "3000000000" fails.
            return int.TryParse(strValue, out value);
        }

        public bool TryGetFloatParameter(int index, out float value)
        {
            string? strValue = GetParameter(index);
            if (strValue == null)
            {
                value = 0.0f;
                return false;
            }

            // Uses the current culture, so the expected decimal separator depends on the machine's
            // locale.
            return float.TryParse(strValue, out value);
        }

        public bool TryGetEnumParameter<T>(int index, out T value) where T : struct
        {
            string? strValue = GetParameter(index);
            if (strValue == null)
            {
                value = default;
                return false;
            }

            // Matches member names ignoring case. Numeric text such as "2" also parses, even when
            // no member has that value.
            return System.Enum.TryParse(strValue, true, out value);
        }
    }
}
