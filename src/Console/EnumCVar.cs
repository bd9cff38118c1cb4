/*
 * String console variable paired with a list of allowed values, exposing the current value's
 * position in that list. Text is stored and parsed as it is, so a string outside the list is also
 * accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Scaffold.Console
{
    public class EnumCVar : CVar<string>
    {
        private readonly List<string> m_PossibleValues = new List<string>();

        public EnumCVar(string id, UnityEngine.Object owner, string description, string value, IEnumerable<string> possibleValues, bool isReadonly = false)
            : base(id, owner, description, value, isReadonly)
        {
            m_PossibleValues.AddRange(possibleValues);
        }

        public EnumCVar(string id, UnityEngine.Object owner, string description, Func<string> getter, Action<string> setter, IEnumerable<string> possibleValues)
            : base(id, owner, description, getter, setter)
        {
            m_PossibleValues.AddRange(possibleValues);
        }

        public int ValueIndex
        {
            // IndexOf returns -1 when the current value is not in the list.
            get => m_PossibleValues.IndexOf(Value);
            // An out-of-range index gives null through ElementAtOrDefault. For example, with three
            // values, setting 5 makes the value null.
            set => Value = m_PossibleValues.ElementAtOrDefault(value);
        }

        public IEnumerable<string> PossibleValues => m_PossibleValues;

        protected override string ValueToString(string value)
        {
            return value;
        }

        protected override bool TryParseValue(string strValue, out string value)
        {
            // Parsing always succeeds, so SetStringValue fails only for a read-only variable or a
            // throwing setter.
            value = strValue;
            return true;
        }
    }
}
