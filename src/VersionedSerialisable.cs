/*
 * Base for types that save themselves into JsonData tagged with a version number, so
 * InternalDeserialise can branch on the version the data was written with. Serialise writes the
 * "$Version" key before calling the subclass and returns null if the subclass reports failure.
 * TryDeserialise creates a fresh instance through the parameterless constructor and hands it the
 * stored version.
 */
using System;

namespace Scaffold
{
    /// <summary>
    /// Utility class for serialising instances with different versions seamlessly.
    /// </summary>
    public abstract class VersionedSerialisable<T> where T : VersionedSerialisable<T>, new()
    {
        // Serialisation / deserialisation
        
        protected abstract int JsonVersion { get; } // Current version
        public JsonData Serialise() // To instance
        {
            var data = new JsonData();
            data.WriteInt("$Version", JsonVersion);
            if (!InternalSerialise(data))
                return null;
            return data;
        }
        
        public static T Deserialise(JsonData data) // From instance
        {
            TryDeserialise(data, out var instance);
            return instance;
        }

        /// <summary>
        /// An exception from the subclass is logged and treated as failure, so Deserialise returns
        /// null for null data, a missing or non-integer version, a false result or a throw.
        /// </summary>
        public static bool TryDeserialise(JsonData data, out T instance) // From instance safely
        {
            try
            {
                if (data != null && data.TryReadInt("$Version", out var version))
                {
                    instance = new T();
                    if (instance.InternalDeserialise(version, data))
                        return true;
                }
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }

            instance = default;
            return false;
        }
        

        // Utility
        
        protected abstract bool InternalSerialise(JsonData data);
        protected abstract bool InternalDeserialise(int version, JsonData data);
    }
}
