/*
 * Keeps a process-wide table of text values keyed by label, guarded by a lock on the dictionary,
 * so callers on any thread can set, remove, clear and read them. Each change releases the lock
 * before raising Changed, so handlers run outside it and may read the table again. Readers get
 * Watch copies, never the live dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scaffold.Debug
{
    public static class Watches
    {
        public readonly struct Watch
        {
            public Watch(string label, string value)
            {
                Label = label;
                Value = value;
            }

            public string Label { get; }
            public string Value { get; }
        }

        public static int Count
        {
            get
            {
                lock (ms_Watches)
                {
                    return ms_Watches.Count;
                }
            }
        }

        /// <summary>
        /// A copy taken under the lock, so writers on other threads don't change it while it is
        /// enumerated.
        /// </summary>
        public static IEnumerable<Watch> All
        {
            get
            {
                lock (ms_Watches)
                {
                    return ms_Watches.Select(kv => new Watch(kv.Key, kv.Value)).ToArray();
                }
            }
        }

        public static Watch Get(int index)
        {
            lock (ms_Watches)
            {
                // An out-of-range index gives a default pair, so this returns a Watch with null
                // label and value instead of throwing; positions follow the dictionary's
                // enumeration order.
                var kv = ms_Watches.ElementAtOrDefault(index);
                return new Watch(kv.Key, kv.Value);
            }
        }

        public static void Clear()
        {
            lock (ms_Watches)
            {
                ms_Watches.Clear();
            }

            Changed?.Invoke();
        }

        public static void Add(string label, string value)
        {
            // Null or whitespace labels are ignored without raising Changed; an existing label is
            // overwritten.
            if (string.IsNullOrWhiteSpace(label))
                return;

            lock (ms_Watches)
            {
                ms_Watches[label] = value;
            }

            Changed?.Invoke();
        }

        public static void Remove(string label)
        {
            lock (ms_Watches)
            {
                ms_Watches.Remove(label);
            }

            // Changed fires even when no entry had this label.
            Changed?.Invoke();
        }

        public static event Action Changed;

        private static readonly Dictionary<string, string> ms_Watches = new();
    }
}
