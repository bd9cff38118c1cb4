/*
 * Float console variable with an optional range that is stored for callers to read; parsing and
 * assignment do not check it.
 */
using System;

namespace Scaffold.Console
{
    public class FloatCVar : CVar<float>
    {
        private readonly FloatRange? m_Range;

        public FloatCVar(string id, UnityEngine.Object owner, string description, float value, FloatRange? range = null, bool isReadonly = false)
            : base(id, owner, description, value, isReadonly)
        {
            m_Range = range;
        }

        public FloatCVar(string id, UnityEngine.Object owner, string description, Func<float> getter, Action<float> setter, FloatRange? range = null)
            : base(id, owner, description, getter, setter)
        {
            m_Range = range;
        }

        public bool HasRange => m_Range.HasValue;
        /// <summary>
        /// Without a range, Min and Max report 0 and 1.
        /// </summary>
        public float Min => m_Range?.Min ?? 0.0f;
        public float Max => m_Range?.Max ?? 1.0f;

        protected override string ValueToString(float value)
        {
            // "F" uses the current culture's default decimal count, which is two in many cultures;
            // for example, 0.5 becomes "0.50".
            return value.ToString("F");
        }

        protected override bool TryParseValue(string strValue, out float value)
        {
            // The parse depends on the culture. On failure it reports 0 and false, and the base
            // keeps the old value.
            if (float.TryParse(strValue, out value))
            {
                return true;
            }

            value = 0.0f;
            return false;
        }
    }
}
