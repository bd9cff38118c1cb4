/*
 * Integer console variable with an optional range that is stored for callers to read; parsing and
 * assignment do not check it.
 */
using System;

namespace Scaffold.Console
{
    public class IntCVar : CVar<int>
    {
        private readonly IntRange? m_Range;

        public IntCVar(string id, UnityEngine.Object owner, string description, int value, IntRange? range = null, bool isReadonly = false)
            : base(id, owner, description, value, isReadonly)
        {
            m_Range = range;
        }

        public IntCVar(string id, UnityEngine.Object owner, string description, Func<int> getter, Action<int> setter, IntRange? range = null)
            : base(id, owner, description, getter, setter)
        {
            m_Range = range;
        }

        public bool HasRange => m_Range.HasValue;
        public int Min => m_Range?.Min ?? 0;
        /// <summary>
        /// Without a range, Min and Max report 0 and 100.
        /// </summary>
        public int Max => m_Range?.Max ?? 100;

        protected override string ValueToString(int value)
        {
            return value.ToString();
        }

        protected override bool TryParseValue(string strValue, out int value)
        {
            // Accepts a leading sign and surrounding whitespace. Text beyond the int range, such
            // as "99999999999", fails, and the base keeps the old value.
            if (int.TryParse(strValue, out value))
            {
                return true;
            }

            value = 0;
            return false;
        }
    }
}
