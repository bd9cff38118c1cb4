/*
 * Holds keyed values in a form Newtonsoft can write as JSON. Scalar writers turn each value into
 * text, array writers turn sequences into new string arrays, and nested records stay JsonData
 * instances or arrays of them. Readers reverse this: they fetch the stored object, narrow it to a
 * string or string array, and run a try-converter over the text, while the Read* forms replace
 * failure with a default. Data loaded through FromJson holds JSON tokens rather than the written
 * types, so readers accept both, and nested records are converted on first read and stored back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Scaffold
{
    /// <summary>
    /// Wrapper around Json in storable form.
    /// </summary>
    [System.Serializable]
    public class JsonData : IDictionary<string, object>
    {
        /// <summary>
        /// Turns a value into the text that gets stored; WriteCustom calls it directly, so a null
        /// converter throws there, while the array writers invoke it null-conditionally and store
        /// null elements instead.
        /// </summary>
        public delegate string ToStringDelegate<in T>(T value);
        /// <summary>
        /// Parses stored text back into a value and returns false on failure; it receives null when
        /// the stored value is null or an empty array.
        /// </summary>
        public delegate bool TryFromStringDelegate<T>(string text, out T value);

        /// <summary>
        /// Every entry lives here. The typed writers store only string, string[], JsonData,
        /// JsonData[] or null; after loading from JSON, values may be tokens instead, and the
        /// explicit indexer can store anything.
        /// </summary>
        private readonly SerialisedDictionary<string, object> m_Dictionary = new SerialisedDictionary<string, object>();
        
        public ICollection<string> Keys => m_Dictionary.Keys;
        public ICollection<object> Values => m_Dictionary.Values;
        public int Count => m_Dictionary.Count; 
        public bool IsReadOnly => m_Dictionary.IsReadOnly;
        
        // WRITERS
        public void WriteBool(string key, bool value) => WriteStringInternal(key, BoolToString(value));
        /// <summary>
        /// Scalars are stored as text, so true becomes "True" and 42 becomes "42", and every scalar
        /// reads back through the same string path.
        /// </summary>
        public void WriteInt(string key, int value) => WriteStringInternal(key, IntToString(value));
        public void WriteFloat(string key, float value) => WriteStringInternal(key, FloatToString(value));
        public void WriteDouble(string key, double value) => WriteStringInternal(key, DoubleToString(value));
        public void WriteString(string key, string value) => WriteStringInternal(key, value);
        /// <summary>
        /// Enum text is whatever ToString gives, a member name or, for an undefined value, its
        /// number; Enum.TryParse on read accepts both forms.
        /// </summary>
        public void WriteEnum<T>(string key, T value) where T : struct => WriteStringInternal(key, value.ToString());
        /// <summary>
        /// The nested record is stored by reference, so later changes to it show up in this record
        /// and in its JSON.
        /// </summary>
        public void WriteData(string key, JsonData value) => WriteDataInternal(key, value);
        public void WriteCustom<T>(string key, T value, ToStringDelegate<T> converter) => WriteStringInternal(key, converter(value));
        
        /// <summary>
        /// Each array writer stores a new array, so an empty sequence stays an empty array and
        /// reads back as an empty array rather than null.
        /// </summary>
        public void WriteBoolArray(string key, IEnumerable<bool> values) => WriteArrayInternal(key, values, BoolToString);
        public void WriteIntArray(string key, IEnumerable<int> values) => WriteArrayInternal(key, values, IntToString);
        public void WriteFloatArray(string key, IEnumerable<float> values) => WriteArrayInternal(key, values, FloatToString);
        public void WriteDoubleArray(string key, IEnumerable<double> values) => WriteArrayInternal(key, values, DoubleToString);
        public void WriteStringArray(string key, IEnumerable<string> values) => WriteStringArrayInternal(key, values);
        /// <summary>
        /// Elements become their ToString text before storage, the same as WriteEnum.
        /// </summary>
        public void WriteEnumArray<T>(string key, IEnumerable<T> values) where T : struct => WriteStringArrayInternal(key, values.Select(e => e.ToString()));
        public void WriteDataArray(string key, IEnumerable<JsonData> values) => WriteDataArrayInternal(key, values);
        public void WriteCustomArray<T>(string key, IEnumerable<T> values, ToStringDelegate<T> converter) => WriteArrayInternal(key, values, converter);

        // TRY READERS
        public bool TryReadBool(string key, out bool value) => TryReadInternal(key, out value, TryStringToBool);
        /// <summary>
        /// Each scalar try-reader finds the text for the key (the first element if an array is
        /// stored) and passes it to a converter; a missing key, a blank key or text that doesn't
        /// parse returns false.
        /// </summary>
        public bool TryReadInt(string key, out int value) => TryReadInternal(key, out value, TryStringToInt);
        public bool TryReadFloat(string key, out float value) => TryReadInternal(key, out value, TryStringToFloat);
        public bool TryReadDouble(string key, out double value) => TryReadInternal(key, out value, TryStringToDouble);
        /// <summary>
        /// Succeeds with null when the stored value is null or an empty array.
        /// </summary>
        public bool TryReadString(string key, out string value) => TryReadStringInternal(key, out value);
        /// <summary>
        /// A stored null succeeds with the enum's default value, whereas the numeric readers fail
        /// on null because their converters reject it.
        /// </summary>
        public bool TryReadEnum<T>(string key, out T value) where T : struct => TryReadEnumInternal(key, out value);
        /// <summary>
        /// Only a stored JsonData or JObject counts; a string under the key fails.
        /// </summary>
        public bool TryReadData(string key, out JsonData value) => TryReadDataInternal(key, out value);
        public bool TryReadCustom<T>(string key, out T value, TryFromStringDelegate<T> converter) => TryReadInternal(key, out value, converter);

        /// <summary>
        /// Array try-readers stop at the first element that fails to convert and then return false
        /// with a null array.
        /// </summary>
        public bool TryReadBoolArray(string key, out bool[] values) => TryReadArrayInternal(key, out values, TryStringToBool);
        public bool TryReadIntArray(string key, out int[] values) => TryReadArrayInternal(key, out values, TryStringToInt);
        public bool TryReadFloatArray(string key, out float[] values) => TryReadArrayInternal(key, out values, TryStringToFloat);
        public bool TryReadDoubleArray(string key, out double[] values) => TryReadArrayInternal(key, out values, TryStringToDouble);
        public bool TryReadStringArray(string key, out string[] values) => TryReadStringArrayInternal(key, out values);
        /// <summary>
        /// Each element is parsed with Enum.TryParse, and the result is false if any element fails.
        /// </summary>
        public bool TryReadEnumArray<T>(string key, out T[] values) where T : struct => TryReadEnumArrayInternal(key, out values);
        /// <summary>
        /// Accepts a stored JsonData sequence or a JArray loaded from JSON; a missing key or any
        /// other value fails.
        /// </summary>
        public bool TryReadDataArray(string key, out JsonData[] values) => TryReadDataArrayInternal(key, out values);
        public bool TryReadCustomArray<T>(string key, out T[] values, TryFromStringDelegate<T> converter) => TryReadArrayInternal(key, out values, converter);

        // READERS
        public bool ReadBool(string key, bool defaultValue = default) => TryReadBool(key, out var value) ? value : defaultValue;
        /// <summary>
        /// Each Read* returns defaultValue when its try-reader fails, so ReadInt("missing", 5)
        /// gives 5, and so does a stored "abc".
        /// </summary>
        public int ReadInt(string key, int defaultValue = default) => TryReadInt(key, out var value) ? value : defaultValue;
        public float ReadFloat(string key, float defaultValue = default) => TryReadFloat(key, out var value) ? value : defaultValue;
        public double ReadDouble(string key, double defaultValue = default) => TryReadDouble(key, out var value) ? value : defaultValue;
        /// <summary>
        /// A stored null yields null rather than defaultValue, because the try-reader succeeds.
        /// </summary>
        public string ReadString(string key, string defaultValue = default) => TryReadString(key, out var value) ? value : defaultValue;
        public T ReadEnum<T>(string key, T defaultValue = default) where T : struct => TryReadEnum(key, out T value) ? value : defaultValue;
        /// <summary>
        /// Returns null when the key is missing or holds something other than a record.
        /// </summary>
        public JsonData ReadData(string key) => TryReadData(key, out var value) ? value : default;
        public T ReadCustom<T>(string key, TryFromStringDelegate<T> converter, T defaultValue = default) => TryReadInternal(key, out var value, converter) ? value : defaultValue;
        
        /// <summary>
        /// Array readers return null both on failure and for a stored null.
        /// </summary>
        public IEnumerable<bool> ReadBoolArray(string key) => TryReadBoolArray(key, out var values) ? values : default;
        public IEnumerable<int> ReadIntArray(string key) => TryReadIntArray(key, out var values) ? values : default;
        public IEnumerable<float> ReadFloatArray(string key) => TryReadFloatArray(key, out var values) ? values : default;
        public IEnumerable<double> ReadDoubleArray(string key) => TryReadDoubleArray(key, out var values) ? values : default;
        public IEnumerable<string> ReadStringArray(string key) => TryReadStringArray(key, out var values) ? values : default;
        public IEnumerable<T> ReadEnumArray<T>(string key) where T : struct => TryReadEnumArray(key, out T[] values) ? values : default;
        public IEnumerable<JsonData> ReadDataArray(string key) => TryReadDataArray(key, out var values) ? values : default;
        public IEnumerable<T> ReadCustomArray<T>(string key, TryFromStringDelegate<T> converter) => TryReadCustomArray(key, out var values, converter) ? values : default;
        
        /// <summary>
        /// Produces indented JSON through Serialisation.ToJson.
        /// </summary>
        public string ToJson() => Serialisation.ToJson(this);
        /// <summary>
        /// Returns null for null or blank text instead of parsing it; nested records and arrays in
        /// the result stay JSON tokens until first read.
        /// </summary>
        public static JsonData FromJson(string json) => Serialisation.FromJson<JsonData>(json);
        
        // UTILITIES
        
        private string BoolToString(bool value) => value.ToString();
        private string IntToString(int value) => value.ToString();
        /// <summary>
        /// A float is stored as its text, a bar, and its raw bits in hex: 1.5f becomes
        /// "1.5|3FC00000" under a culture that writes a dot. The bits give an exact round trip,
        /// which the text alone may not.
        /// </summary>
        private string FloatToString(float value) => $"{value}|{BitConverter.SingleToInt32Bits(value):X}"; // sigh, api inconsistency
        /// <summary>
        /// Doubles use the same form with 64-bit hex, so 1.0 becomes "1|3FF0000000000000".
        /// </summary>
        private string DoubleToString(double value) => $"{value}|{BitConverter.DoubleToInt64Bits(value):X}";

        /// <summary>
        /// Each returns the parsed value, or false or zero when the text doesn't parse.
        /// </summary>
        private bool StringToBool(string text) { TryStringToBool(text, out bool value); return value; }
        private int StringToInt(string text) { TryStringToInt(text, out int value); return value; }
        private float StringToFloat(string text) { TryStringToFloat(text, out float value); return value; }
        private double StringToDouble(string text) { TryStringToDouble(text, out double value); return value; }

        /*
         * Note: When retrieving value from Newtonsoft Json, we cannot simply call T.ToObject unless
         *       the deserialiser already deserialised it correctly. This is primarely to do with
         *       bool/integer conversions (0, 1).
         */
        private bool TryStringToBool(string text, out bool value)
        {
            // Accepts the text that bool.ToString writes, such as "True" or "False".
            if (bool.TryParse(text, out value))
                return true;

            // Integer text also counts, with any non-zero value true: "0" gives false and "2"
            // gives true.
            if (int.TryParse(text, out int i))
            {
                value = i != 0;
                return true;
            }

            value = false;
            return false;
        } 

        private bool TryStringToInt(string text, out int value)
        {
            return int.TryParse(text, out value);
        }

        private bool TryStringToFloat(string text, out float value) // sigh, inconsistencies
        {
            // A stored float looks like "text|HEX". If the hex half parses, its bits win;
            // otherwise only the text half is parsed. Null text fails below.
            if (text != null && text.Contains('|'))
            {
                // RemoveEmptyEntries means "1.5|" leaves one entry and falls back to parsing
                // "1.5", while "|3FC00000" leaves only the hex, which then fails as float text.
                var splitStrings = text.Split('|', StringSplitOptions.RemoveEmptyEntries);
                // HexNumber fills the full 32-bit range, so a negative float's bits such as
                // BF800000 parse as a negative int and convert back exactly.
                if (splitStrings.Length == 2 && int.TryParse(splitStrings[1], NumberStyles.HexNumber,
                    CultureInfo.InvariantCulture, out int bits))
                {
                    value = BitConverter.Int32BitsToSingle(bits);
                    return true;
                }
                // A malformed bit half, or more than one bar, drops to the text before the first
                // bar.
                text = splitStrings[0];
            }

            // The text half is parsed in the current culture, the same one FloatToString writes it
            // in.
            if (float.TryParse(text, out value))
                return true;

            value = 0f;
            return false;
        }

        /// <summary>
        /// Same scheme as floats, with sixteen hex digits filling a long.
        /// </summary>
        private bool TryStringToDouble(string text, out double value)
        {
            if (text != null && text.Contains('|'))
            {
                var splitStrings = text.Split('|', StringSplitOptions.RemoveEmptyEntries);
                if (splitStrings.Length == 2 && long.TryParse(splitStrings[1], NumberStyles.HexNumber,
                    CultureInfo.InvariantCulture, out long bits))
                {
                    value = BitConverter.Int64BitsToDouble(bits);
                    return true;
                }
                text = splitStrings[0];
            }

            if (double.TryParse(text, out value))
                return true;
            
            value = 0d;
            return false;
        }
        
        // IDICTIONARY INTERFACE
        
        ICollection<string> IDictionary<string, object>.Keys => m_Dictionary.Keys;
        ICollection<object> IDictionary<string, object>.Values => m_Dictionary.Values;
        
        int ICollection<KeyValuePair<string, object>>.Count => m_Dictionary.Count;
        bool ICollection<KeyValuePair<string, object>>.IsReadOnly => m_Dictionary.IsReadOnly;
        
        IEnumerator<KeyValuePair<string, object>> IEnumerable<KeyValuePair<string, object>>.GetEnumerator() => m_Dictionary.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => m_Dictionary.GetEnumerator();
        
        /// <summary>
        /// Values set here can be of any type, but readers only understand the types the writers
        /// store plus JSON tokens.
        /// </summary>
        object IDictionary<string, object>.this[string key]
        {
            get { return m_Dictionary[key]; }
            set { m_Dictionary[key] = value; }
        }
        
        bool IDictionary<string, object>.TryGetValue(string key, out object value) => m_Dictionary.TryGetValue(key, out value);
        void IDictionary<string, object>.Add(string key, object value) => m_Dictionary.Add(key, value);
        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item) => m_Dictionary.Add(item);
        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item) => m_Dictionary.Remove(item);
        bool IDictionary<string, object>.Remove(string key) => m_Dictionary.Remove(key);

        bool IDictionary<string, object>.ContainsKey(string key) => m_Dictionary.ContainsKey(key);
        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item) => m_Dictionary.Contains(item);
        void ICollection<KeyValuePair<string, object>>.Clear() => m_Dictionary.Clear();

        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) => m_Dictionary.CopyTo(array, arrayIndex);

        
        // READERS
        
        private bool TryReadInternal(string key, out object value)
        {
            // Turns each array element into text: a JSON null token becomes null rather than its
            // text, a null element stays null, and anything else uses ToString.
            string Convert(object obj)
            {
                if (obj is JValue jval && jval.Value == null)
                    return null;
                else
                    return obj?.ToString();
            }

            // A null or whitespace key logs a warning and fails rather than throwing.
            if (!IsValidKey(key))
            {
                UnityEngine.Debug.LogWarning($"Invalid key: '{key}'");
                value = null;
                return false;
            }

            if (m_Dictionary.TryGetValue(key, out object stored))
            {
                switch (stored)
                {
                    // A stored null counts as found, so it differs from a missing key.
                    case null:
                        value = null;
                        return true;
                    // String value
                    case string str:
                        value = str;
                        return true;
                    // A string[] matches through array covariance, as does an array token loaded
                    // from JSON, and both come out as a new string[].
                    case IEnumerable<object> enumerable:
                        value = enumerable.Select(Convert).ToArray();
                        return true;
                }
            }

            // Missing keys and values matching none of the cases above fall through to failure.
            value = null;
            return false;
        }

        private bool TryReadDataInternal(string key, out JsonData data)
        {
            if (!IsValidKey(key))
            {
                UnityEngine.Debug.LogWarning($"Invalid key: '{key}'");
                data = null;
                return false;
            }
            
            if (m_Dictionary.TryGetValue(key, out var obj))
            {
                switch (obj)
                {
                    case JsonData innerData:
                        data = innerData;
                        return true;
                    // A nested record loaded from JSON is a JObject; it is converted on the first
                    // read and stored back, so changes to it are kept.
                    case JObject jObject:
                        // ToObject turns the nested JSON into a new JsonData whose own nested
                        // values stay tokens until they are read.
                        data = jObject.ToObject<JsonData>();
                        m_Dictionary[key] = data;
                        return true;
                }
            }

            data = null;
            return false;
        }
        
        /// <summary>
        /// Narrows the stored object to one string. For an array it takes the first element, so
        /// ReadInt on ["7","8"] gives 7, and an empty array gives null with success.
        /// </summary>
        private bool TryReadStringInternal(string key, out string value)
        {
            if (TryReadInternal(key, out var obj)) // Read object
            {
                switch (obj)
                {
                    case null:
                        value = null;
                        return true;
                    case string str:
                        value = str;
                        return true;
                    case string[] array:
                        value = array.FirstOrDefault();
                        return true;
                }
            }
            else
            {
                value = null;
                return false;
            }

            value = null;
            return false;
        }
        
        /// <summary>
        /// Same narrowing as the string reader, but the text is parsed with Enum.TryParse, which is
        /// case-sensitive here and also takes numeric text.
        /// </summary>
        private bool TryReadEnumInternal<T>(string key, out T value) where T : struct
        {
            if (TryReadInternal(key, out var obj)) // Read object
            {
                switch (obj)
                {
                    case null:
                        value = default;
                        return true;
                    // Attempt to interpret enumerable as having at least one element as Enum
                    case string str:
                        return Enum.TryParse(str, out value);
                    case string[] array:
                        // An empty array passes null to Enum.TryParse, which fails.
                        return Enum.TryParse(array.FirstOrDefault(), out value);
                }
            }
            else
            {
                value = default;
                return false;
            }

            value = default;
            return false;
        }

        /// <summary>
        /// Shared by every scalar try-reader: the string narrowing decides which text is seen, and
        /// the converter decides success.
        /// </summary>
        private bool TryReadInternal<T>(string key, out T value, TryFromStringDelegate<T> converter)
        {
            if (TryReadStringInternal(key, out var str))
                return converter(str, out value);

            value = default;
            return false;
        }
        
        /// <summary>
        /// Builds one enum per element, and any element that fails makes the whole result false.
        /// </summary>
        public bool TryReadEnumArrayInternal<T>(string key, out T[] values) where T : struct
        {
            if (TryReadInternal(key, out var obj)) // Read object
            {
                switch (obj)
                {
                    case null:
                        values = null;
                        return true;
                    // A single stored string becomes a one-element array when it parses.
                    case string str:
                        if (Enum.TryParse(str, out T result))
                        {
                            values = new[] { result };
                            return true;
                        }
                        else
                        {
                            values = null;
                            return false;
                        }
                    case string[] array:
                        bool allParsed = true;
                        values = new T[array.Length];
                        for (int i = 0; i < array.Length; ++i)
                            allParsed &= Enum.TryParse(array[i], out values[i]);
                        return allParsed;
                }
            }
            else
            {
                values = null;
                return false;
            }

            values = null;
            return false;
        }

        /// <summary>
        /// Returns the string[] that TryReadInternal already built as a new array, so callers can
        /// change it without touching stored data.
        /// </summary>
        public bool TryReadStringArrayInternal(string key, out string[] values)
        {
            if (TryReadInternal(key, out var obj)) // Read object
            {
                switch (obj)
                {
                    case null:
                        values = null;
                        return true;
                    case string str:
                        values = new[] { str };
                        return true;
                    case string[] array:
                        values = array;
                        return true;
                }
            }
            else
            {
                values = null;
                return false;
            }

            values = null;
            return false;
        }
        
        private bool TryReadArrayInternal<T>(string key, out T[] values, TryFromStringDelegate<T> converter)
        {
            values = null;
            // A single stored string reads as a one-element array. A stored null reads as success
            // with a null array.
            if (TryReadStringArrayInternal(key, out var enumerable))
            {
                if (enumerable == null)
                    return true;

                // Collecting into a list first means a failed element leaves values null rather
                // than a partial array.
                var newList = new List<T>();
                foreach (var str in enumerable)
                {
                    if (!converter(str, out T value))
                        return false;
                    newList.Add(value);
                }

                values = newList.ToArray();
                return true;
            }
            return false;
        }

        private bool TryReadDataArrayInternal(string key, out JsonData[] data)
        {
            if (m_Dictionary.TryGetValue(key, out var obj))
            {
                switch (obj)
                {
                    // A stored JsonData[] is copied into a new array, but the records inside are
                    // shared, so changes to them reach the stored data.
                    case IEnumerable<JsonData> dataEnumerable:
                        data = dataEnumerable.ToArray();
                        return true;
                    // A JArray is converted on the first read and stored back, so changes to the
                    // elements are kept.
                    case JArray jArray:
                        data = jArray.ToObject<JsonData[]>();
                        m_Dictionary[key] = data;
                        return true;
                }
            }

            data = null;
            return false;
        }
        
        // WRITERS
        
        private bool IsValidKey(string key)
        {
            // Null, empty and whitespace-only keys such as "  " are rejected.
            if (string.IsNullOrWhiteSpace(key))
                return false;
            return true;
        }
        
        /// <summary>
        /// Overwrites any earlier value under the same key, whatever its type.
        /// </summary>
        private void WriteInternal(string key, object value)
        {
            if (!IsValidKey(key))
            {
                UnityEngine.Debug.LogWarning($"Invalid key: '{key}'");
                return;
            }

            m_Dictionary[key] = value;
        }
        
        private void WriteStringInternal(string key, string value) => WriteInternal(key, value);
        private void WriteDataInternal(string key, JsonData data) => WriteInternal(key, data);
        /// <summary>
        /// The array writers store a copy made at write time, so later changes to the caller's
        /// sequence don't reach the stored data. A null sequence is stored as null.
        /// </summary>
        private void WriteStringArrayInternal(string key, IEnumerable<string> values) => WriteInternal(key, values?.ToArray());
        /// <summary>
        /// Each element goes through the converter before storage, so a bool array is stored as
        /// ["True","False"] and read back element by element.
        /// </summary>
        private void WriteArrayInternal<T>(string key, IEnumerable<T> values, ToStringDelegate<T> converter) => WriteInternal(key, values?.Select(v => converter?.Invoke(v)).ToArray());
        private void WriteDataArrayInternal(string key, IEnumerable<JsonData> data) => WriteInternal(key, data?.ToArray());
    }
}
