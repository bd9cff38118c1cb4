using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Scaffold
{
    /// <summary>
    /// Small extension methods used across the framework. The ones on UI types are in
    /// Extensions_UI.cs.
    /// </summary>
    public static partial class Extensions
    {
        /// <summary>
        /// Returns a real null for an unassigned or destroyed object, so ?. and ?? follow Unity's
        /// null rule.
        /// </summary>
        public static T Ref<T>(this T obj) where T : UnityEngine.Object
        {
            return obj == null ? null : obj;
        }

        /// <summary>
        /// Gets the name of a Unity object, or the text of any other value. Null or destroyed
        /// objects give null.
        /// </summary>
        public static string GetName(this object obj)
        {
            if (obj is UnityEngine.Object unityObject)
            {
                return unityObject == null ? null : unityObject.name;
            }

            return obj?.ToString();
        }

        /// <summary>
        /// Removes every entry that matches the predicate.
        /// </summary>
        /// <returns>The number of entries removed.</returns>
        public static int RemoveAll<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, Func<KeyValuePair<TKey, TValue>, bool> predicate)
        {
            var keys = dictionary.Where(predicate).Select(kvp => kvp.Key).ToList();
            foreach (var key in keys)
            {
                dictionary.Remove(key);
            }

            return keys.Count;
        }

        /// <summary>
        /// Adds every item to the set.
        /// </summary>
        public static void AddRange<T>(this HashSet<T> set, IEnumerable<T> items)
        {
            set.UnionWith(items);
        }

        /// <summary>
        /// Whether every bit of the flag is set in the value.
        /// </summary>
        public static bool HasFlagPoly<T>(this T value, T flag) where T : struct, Enum
        {
            return value.HasFlag(flag);
        }

        /// <summary>
        /// Whether the string is null, empty or only whitespace.
        /// </summary>
        public static bool IsNullOrWhiteSpace(this string str)
        {
            return string.IsNullOrWhiteSpace(str);
        }

        /// <summary>
        /// Removes trailing whitespace in place.
        /// </summary>
        /// <returns>The same builder.</returns>
        public static StringBuilder TrimEnd(this StringBuilder builder)
        {
            var length = builder.Length;
            while (length > 0 && char.IsWhiteSpace(builder[length - 1]))
            {
                length--;
            }

            builder.Length = length;
            return builder;
        }

        /// <summary>
        /// Returns a copy of the vector with y replaced.
        /// </summary>
        public static Vector3 SetY(this Vector3 vector, float y)
        {
            vector.y = y;
            return vector;
        }

        /// <summary>
        /// Returns a copy of the colour with alpha replaced.
        /// </summary>
        public static Color SetA(this Color colour, float a)
        {
            colour.a = a;
            return colour;
        }

        /// <summary>
        /// Whether both components are approximately equal, as by Mathf.Approximately.
        /// </summary>
        public static bool Approximately(this Vector2 a, Vector2 b)
        {
            return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.y, b.y);
        }

        /// <summary>
        /// Multiplies two colours channel by channel, so white leaves the other unchanged.
        /// </summary>
        public static Color32 Multiply(this Color32 a, Color32 b)
        {
            return new Color32((byte)(a.r * b.r / 255), (byte)(a.g * b.g / 255), (byte)(a.b * b.b / 255), (byte)(a.a * b.a / 255));
        }
    }
}
