/*
 * Adds typed access to Unity's PlayerPrefs that does not throw, including for types PlayerPrefs
 * cannot store directly. Public methods forward to private counterparts, which catch any exception
 * and send it to Log.Exception. Bools are stored as ints (1 or 0), doubles as invariant-culture
 * strings and Vector2Int as an "x:y" string, so each value must be read back with the matching
 * getter. TryGet methods report a missing key or an unreadable value as false with a default out
 * value, and the Get methods turn that false into the caller's default.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Scaffold.Platform
{
    public static class PlayerPrefsEx
    {
        #region Public API

        // Utility Functions
        public static bool HasKey(string name)
        {
            return HasKey_Internal(name);
        }

        public static bool DeleteKey(string name)
        {
            return DeleteKey_Internal(name);
        }

        public static void DeleteAll()
        {
            DeleteAll_Internal();
        }

        /// <summary>
        /// Set calls change PlayerPrefs in memory; Save asks Unity to write them to storage now
        /// instead of waiting for Unity's own save on quit.
        /// </summary>
        public static void Save()
        {
            Save_Internal();
        }

        // Configurations
        public static void SetBool(string name, bool value)
        {
            SetBool_Internal(name, value);
        }

        public static void SetInt(string name, int value)
        {
            SetInt_Internal(name, value);
        }

        public static void SetFloat(string name, float value)
        {
            SetFloat_Internal(name, value);
        }

        public static void SetDouble(string name, double value)
        {
            SetDouble_Internal(name, value);
        }

        public static void SetString(string name, string value)
        {
            SetString_Internal(name, value);
        }

        public static void SetVector2Int(string name, Vector2Int value)
        {
            SetVector2Int_Internal(name, value);
        }

        // Read Configurations
        public static bool TryGetBool(string name, out bool value)
        {
            // The TryGet forms let a caller tell a stored zero or false apart from a missing key;
            // the Get forms hide that difference behind the default.
            return TryGetBool_Internal(name, out value);
        }

        public static bool TryGetInt(string name, out int value)
        {
            return TryGetInt_Internal(name, out value);
        }

        public static bool TryGetFloat(string name, out float value)
        {
            return TryGetFloat_Internal(name, out value);
        }

        public static bool TryGetDouble(string name, out double value)
        {
            return TryGetDouble_Internal(name, out value);
        }

        public static bool TryGetString(string name, out string value)
        {
            return TryGetString_Internal(name, out value);
        }

        public static bool TryGetVector2Int(string name, out Vector2Int value)
        {
            return TryGetVector2Int_Internal(name, out value);
        }

        /// <summary>
        /// The default is returned for a missing key and also for a value that throws while being
        /// read, so the two cases look the same here.
        /// </summary>
        public static bool GetBool(string name, bool defaultValue)
        {
            if (!TryGetBool_Internal(name, out bool value))
            {
                return defaultValue;
            }
            return value;
        }

        public static int GetInt(string name, int defaultValue)
        {
            if (!TryGetInt_Internal(name, out int value))
            {
                return defaultValue;
            }
            return value;
        }

        public static float GetFloat(string name, float defaultValue)
        {
            if (!TryGetFloat_Internal(name, out float value))
            {
                return defaultValue;
            }
            return value;
        }

        public static double GetDouble(string name, double defaultValue)
        {
            if (!TryGetDouble_Internal(name, out double value))
            {
                return defaultValue;
            }
            return value;
        }

        public static string GetString(string name, string defaultValue)
        {
            if (!TryGetString_Internal(name, out string value))
            {
                return defaultValue;
            }
            return value;
        }

        public static Vector2Int GetVector2Int(string name, Vector2Int defaultValue)
        {
            if (!TryGetVector2Int_Internal(name, out Vector2Int value))
            {
                return defaultValue;
            }
            return value;
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Any exception from PlayerPrefs is logged and reported as if the key were absent.
        /// </summary>
        private static bool HasKey_Internal(string name)
        {
            try
            {
                return PlayerPrefs.HasKey(name);
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }
            return false;
        }

        private static bool DeleteKey_Internal(string name)
        {
            try
            {
                PlayerPrefs.DeleteKey(name);
                // Returns true whenever PlayerPrefs.DeleteKey does not throw, including when the
                // key was never set.
                return true;
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }
            return false;
        }

        /// <summary>
        /// Clears every PlayerPrefs key the game holds, not only keys written through this class.
        /// </summary>
        private static void DeleteAll_Internal()
        {
            try
            {
                PlayerPrefs.DeleteAll();
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }
        }

        private static void Save_Internal()
        {
            try
            {
                PlayerPrefs.Save();
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }
        }

        /// <summary>
        /// Stored as 1 or 0 under an int key, so it shares storage with SetInt and is read back
        /// through GetInt.
        /// </summary>
        private static void SetBool_Internal(string name, bool value)
        {
            try
            {
                PlayerPrefs.SetInt(name, value ? 1 : 0);
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }
        }

        private static void SetInt_Internal(string name, int value)
        {
            try
            {
                PlayerPrefs.SetInt(name, value);
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }
        }

        private static void SetFloat_Internal(string name, float value)
        {
            try
            {
                PlayerPrefs.SetFloat(name, value);
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }
        }

        private static void SetDouble_Internal(string name, double value)
        {
            try
            {
                // PlayerPrefs holds only 32-bit floats, so the double is stored as text to keep
                // more precision; the invariant culture fixes the decimal point whatever the
                // player's locale, e.g. 1.5 is written as "1.5" and not "1,5".
                PlayerPrefs.SetString(name, value.ToString(CultureInfo.InvariantCulture));
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }
        }

        private static void SetString_Internal(string name, string value)
        {
            try
            {
                PlayerPrefs.SetString(name, value);
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }
        }

        private static void SetVector2Int_Internal(string name, Vector2Int value)
        {
            try
            {
                // x and y are joined by a colon, e.g. (3, -2) becomes "3:-2", and
                // TryGetVector2Int_Internal splits on that colon to read the value back.
                PlayerPrefs.SetString(name, $"{value.x}:{value.y}");
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }
        }

        private static bool TryGetBool_Internal(string name, out bool value)
        {
            try
            {
                if (PlayerPrefs.HasKey(name))
                {
                    // Any non-zero int reads as true, so a value stored through SetInt, e.g. 5,
                    // also reads back as true.
                    value = (PlayerPrefs.GetInt(name) != 0);
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }

            // The out value must be assigned on every path; default gives false, 0, 0f, null or
            // (0, 0) depending on the type.
            value = default;
            return false;
        }

        private static bool TryGetInt_Internal(string name, out int value)
        {
            try
            {
                // HasKey is checked first because PlayerPrefs.GetInt returns 0 for a missing key,
                // which would look the same as a stored 0.
                if (PlayerPrefs.HasKey(name))
                {
                    value = PlayerPrefs.GetInt(name);
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }

            value = default;
            return false;
        }

        private static bool TryGetFloat_Internal(string name, out float value)
        {
            try
            {
                if (PlayerPrefs.HasKey(name))
                {
                    value = PlayerPrefs.GetFloat(name);
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }

            value = default;
            return false;
        }

        private static bool TryGetDouble_Internal(string name, out double value)
        {
            try
            {
                if (PlayerPrefs.HasKey(name))
                {
                    string saved = PlayerPrefs.GetString(name);
                    // A key holding text that is not an invariant-culture number makes Parse
                    // throw, and the catch turns that into false with value 0.
                    value = double.Parse(saved, CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }

            value = default;
            return false;
        }

        private static bool TryGetString_Internal(string name, out string value)
        {
            try
            {
                if (PlayerPrefs.HasKey(name))
                {
                    value = PlayerPrefs.GetString(name);
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }

            // default for a string is null, so a failed read leaves value null.
            value = default;
            return false;
        }

        private static bool TryGetVector2Int_Internal(string name, out Vector2Int value)
        {
            try
            {
                if (PlayerPrefs.HasKey(name))
                {
                    string saved = PlayerPrefs.GetString(name);
                    // "3:-2" splits into "3" and "-2", giving (3, -2); with fewer than two parts
                    // the index throws and is caught as false, and text after a second colon is
                    // ignored, e.g. "1:2:3" reads as (1, 2).
                    string[] parts = saved.Split(':');
                    value = new Vector2Int(int.Parse(parts[0]), int.Parse(parts[1]));
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }

            value = default;
            return false;
        }

        #endregion
    }
}
