/*
 * Boolean console variable whose text form is "true" or "false". When parsing it also accepts "1"
 * and "0", in any letter case. Both constructors pass straight through to the stored-value or
 * getter/setter forms of the generic base.
 */
using UnityEngine;
using System;
using Scaffold;

namespace Scaffold.Console
{
    public class BoolCVar : CVar<bool>
    {
        public BoolCVar(string id, UnityEngine.Object owner, string description, bool value, bool isReadonly = false)
            : base(id, owner, description, value, isReadonly)
        {
        }

        public BoolCVar(string id, UnityEngine.Object owner, string description, Func<bool> getter, Action<bool> setter)
            : base(id, owner, description, getter, setter)
        {
        }

        protected override string ValueToString(bool value)
        {
            return value ? "true" : "false";
        }

        protected override bool TryParseValue(string strValue, out bool value)
        {
            if (!string.IsNullOrWhiteSpace(strValue))
            {
                // Case is folded but whitespace is not trimmed, so " true" fails while "TRUE"
                // parses.
                switch (strValue.ToLowerInvariant())
                {
                    case "0":
                    case "false":
                        value = false;
                        return true;
                    case "1":
                    case "true":
                        value = true;
                        return true;
                }
            }

            // Any other text fails and reports false, so the base leaves the current value
            // unchanged.
            value = false;
            return false;
        }
    }
}
