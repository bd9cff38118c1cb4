using System;
using System.Collections.Generic;

namespace Scaffold
{
    /// <summary>
    /// A dictionary that Newtonsoft.Json writes and reads as a JSON object. The collection
    /// members a plain Dictionary only implements explicitly are public here.
    /// </summary>
    [Serializable]
    public class SerialisedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        /// <summary>
        /// Always false.
        /// </summary>
        public bool IsReadOnly => Collection.IsReadOnly;

        /// <summary>
        /// Adds the key and value of the pair.
        /// </summary>
        public void Add(KeyValuePair<TKey, TValue> item) => Collection.Add(item);

        /// <summary>
        /// Removes the pair if both its key and value match.
        /// </summary>
        public bool Remove(KeyValuePair<TKey, TValue> item) => Collection.Remove(item);

        /// <summary>
        /// Copies the pairs into the array from the given index.
        /// </summary>
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => Collection.CopyTo(array, arrayIndex);

        private ICollection<KeyValuePair<TKey, TValue>> Collection => this;
    }
}
