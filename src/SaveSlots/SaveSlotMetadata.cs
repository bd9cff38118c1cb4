using System;
using UnityEngine;

namespace Scaffold.SaveSlots
{
    /// <summary>
    /// Allows key/value pairs to be saved with a save file.
    /// </summary>
    [Serializable]
    public class SaveSlotMetadata
    {
        /// <summary>
        /// Set from local time at construction, so a new instance is stamped with its creation time
        /// until the setter or deserialisation replaces it.
        /// </summary>
        [SerializeField] long m_Timestamp = DateTime.Now.Ticks;
        [SerializeField] string m_Data;

        /// <summary>
        /// Gets or sets the timestamp.
        /// </summary>
        /// <value>The timestamp.</value>
        public DateTime Timestamp
        {
            // Ticks round-trip exactly, but the DateTime kind is not kept, so the result is always
            // read back as unspecified.
            get => new DateTime( m_Timestamp );
            set => m_Timestamp = value.Ticks;
        }

        /// <summary>
        /// Gets or sets the optional metadata description associated with the save file.
        /// </summary>
        /// <value>The data.</value>
        public string Data
        {
            get => m_Data;
            set => m_Data = value;
        }

        /// <summary>
        /// Gets the save metadata as JSON.
        /// </summary>
        /// <returns>The JSON.</returns>
        public string ToJson()
        {
            var data = new SerialisedDictionary<string , string>();
            SerialiseV1( data );
            return Serialisation.ToJson( data );
        }

        /// <summary>
        /// Loads the save metadata from JSON.
        /// </summary>
        /// <returns>The JSON.</returns>
        /// <param name="json">Json.</param>
        public static SaveSlotMetadata FromJson( string json )
        {
            // Bad JSON, a missing key, or a non-numeric value is logged and returns null instead
            // of throwing; an unknown version also returns null, without logging.
            try
            {
                var data = Serialisation.FromJson<SerialisedDictionary<string , string>>( json );
                int version = int.Parse( data[ "Version" ] );
                if ( version == 1 )
                {
                    return DeserialiseV1( data );
                }
            }
            catch ( Exception e )
            {
                Log.Exception( e );
            }

            return null;
        }

        void SerialiseV1( SerialisedDictionary<string , string> data )
        {
            // The version key is written first and read first, so new formats can be added as new
            // versions while version 1 files still load.
            data[ "Version" ] = "1";
            // Timestamp is written as decimal ticks text; DeserialiseV1 parses it with long.Parse.
            data[ "Timestamp" ] = m_Timestamp.ToString();
            data[ "Data" ] = m_Data;
        }

        static SaveSlotMetadata DeserialiseV1( SerialisedDictionary<string , string> data )
        {
            return new SaveSlotMetadata
            {
                m_Timestamp = long.Parse( data[ "Timestamp" ] ) ,
                m_Data = data[ "Data" ] ,
            };
        }
    }
}
