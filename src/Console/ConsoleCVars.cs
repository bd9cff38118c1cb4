/*
 * Two console variable types that convert their values to and from console text, passing both
 * constructor forms straight to the CVar base.
 */
using UnityEngine;

namespace Scaffold.Console
{
    public class StringCVar : CVar<string>
    {
        public StringCVar(string id, Object owner, string description, string value, bool isReadonly = false)
            : base(id, owner, description, value, isReadonly) { }

        public StringCVar(string id, Object owner, string description, System.Func<string> getter, System.Action<string> setter)
            : base(id, owner, description, getter, setter) { }

        protected override string ValueToString(string value)
            => value;

        /// <summary>
        /// Any input is accepted unchanged.
        /// </summary>
        protected override bool TryParseValue(string strValue, out string value)
        {
            value = strValue;
            return true;
        }
    }

    public class Vector2IntCVar : CVar<Vector2Int>
    {
        public Vector2IntCVar(string id, Object owner, string description, Vector2Int value, bool isReadonly = false)
            : base(id, owner, description, value, isReadonly) { }
        public Vector2IntCVar(string id, Object owner, string description, System.Func<Vector2Int> getter, System.Action<Vector2Int> setter)
            : base(id, owner, description, getter, setter) { }

        /// <summary>
        /// Written in the same comma form that TryParseValue reads, so a value round-trips.
        /// </summary>
        protected override string ValueToString(Vector2Int value)
            => $"{value.x},{value.y}";

        /// <summary>
        /// Expects two integers separated by a comma, such as 3,4 giving (3, 4). Empty pieces are
        /// dropped, so 3,,4 also parses, while a single number, three pieces or a non-integer piece
        /// returns false with Vector2Int.zero.
        /// </summary>
        protected override bool TryParseValue(string strValue, out Vector2Int value)
        {
            if (!string.IsNullOrWhiteSpace(strValue))
            {
                var tokens = strValue.Split(',', System.StringSplitOptions.RemoveEmptyEntries);

                if (tokens != null && tokens.Length == 2 && int.TryParse(tokens[0], out var x) && int.TryParse(tokens[1], out var y))
                {
                    value = new Vector2Int(x, y);
                    return true;
                }
            }

            value = Vector2Int.zero;
            return false;
        }
    }
}
