using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Scaffold.SaveSlots
{
    /// <summary>
    /// Base abstract class for a single save slot.  Concrete subclasses must implement the architecture-specific abstractions.  All non-abstract methods should remain non-virtual.
    /// </summary>
    abstract class BaseSaveSlot
    {
        protected abstract bool IsEmpty_Internal();
        protected abstract void Erase_Internal();
        protected abstract IEnumerable<string> GetFilenames_Internal();
        protected abstract DateTime? GetTimestamp_Internal();
        protected abstract string GetData_Internal();
        protected abstract bool SetData_Internal( string data );
        protected abstract bool Load_Internal();
        protected abstract void Unload_Internal();
        protected abstract bool Commit_Internal();
        protected abstract bool FileExists_Internal( string filename );
        protected abstract bool WriteFile_Internal( string filename , byte[] data );
        protected abstract bool ReadFile_Internal( string filename , out byte[] data );
        /// <summary>
        /// Takes an array that may be null, since DeleteFiles passes null straight through when
        /// given null.
        /// </summary>
        protected abstract bool DeleteFiles_Internal( params string[] filenames );
        protected abstract bool DeleteAllFiles_Internal();

        public delegate void ChangedHandler();
        public delegate void ErasedHandler();
        public delegate void FileCreatedHandler( string filename );
        public delegate void FileModifiedHandler( string filename );
        public delegate void FilesDeletedHandler( IEnumerable<string> filenames );

        /// <summary>
        /// These fields are never read; the Path and HasChanges properties use their own storage.
        /// </summary>
        string m_Path;
        bool m_HasChanges;

        /// <summary>
        /// Fired when the save file changes in any way.
        /// </summary>
        public event ChangedHandler Changed;

        /// <summary>
        /// Fired when the save file is erased.
        /// </summary>
        public event ErasedHandler Erased;

        /// <summary>
        /// Fired when a new file is created in the save directory.
        /// </summary>
        public event FileCreatedHandler FileCreated;

        /// <summary>
        /// Fired when a save game file is modified.
        /// </summary>
        public event FileModifiedHandler FileModified;

        /// <summary>
        /// Fired when one or more files are deleted in the save directory.
        /// </summary>
        public event FilesDeletedHandler FilesDeleted;

        protected void RaiseChanged()
        {
            Changed?.Invoke();
        }

        protected void RaiseErased()
        {
            Erased?.Invoke();
        }

        protected void RaiseFileCreated( string filename )
        {
            FileCreated?.Invoke( filename );
        }

        protected void RaiseFileModified( string filename )
        {
            FileModified?.Invoke( filename );
        }

        protected void RaiseFilesDeleted( IEnumerable<string> filenames )
        {
            FilesDeleted?.Invoke( filenames );
        }

        /// <summary>
        /// Gets the base path.
        /// </summary>
        /// <value>The base path.</value>
        public string Path { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether this save slot is empty.  Empty slots are new or erased.
        /// </summary>
        /// <value><c>true</c> if is empty; otherwise, <c>false</c>.</value>
        public bool IsEmpty => IsEmpty_Internal();

        /// <summary>
        /// Erases all files, metadata and the timestamp.
        /// </summary>
        public void Erase()
        {
            Erase_Internal();
        }

        /// <summary>
        /// Gets a value indicating whether this instance has changes.
        /// </summary>
        /// <value><c>true</c> if has changes; otherwise, <c>false</c>.</value>
        public bool HasChanges { get; protected set; }

        /// <summary>
        /// Commits any uncommitted changes to the file system (serialises data in memory).
        /// </summary>
        /// <returns><c>true</c>, if changes were committed, or if there were no changes, <c>false</c> otherwise.</returns>
        public bool Commit()
        {
            return Commit_Internal();
        }

        /// <summary>
        /// Gets a value indicating whether this instance is loaded.  A loaded slot has memory-resident data.
        /// </summary>
        /// <value><c>true</c> if this instance is loaded; otherwise, <c>false</c>.</value>
        public bool IsLoaded { get; protected set; }

        /// <summary>
        /// Loads this slot (populates member variables from the storage).
        /// </summary>
        /// <returns><c>true</c>, if loading was successful or if the slot was already loaded, <c>false</c> otherwise.  Missing data in the file system is not an error but results in clean/blank member variables.</returns>
        public bool Load()
        {
            return Load_Internal();
        }

        /// <summary>
        /// Unloads this slot (releases member variables).
        /// </summary>
        public void Unload()
        {
            Unload_Internal();
        }

        /// <summary>
        /// Gets the time stamp.
        /// </summary>
        /// <value>The time stamp.</value>
        public DateTime? Timestamp => GetTimestamp_Internal();

        /// <summary>
        /// Gets the optional metadata associated with the save slot.  The data is stored in memory; changes are only persisted when the game quits and changed manually in code (SaveSlotsManager and shouldn't be changed at any other time.
        /// </summary>
        /// <value>The metadata.</value>
        public string Data => GetData_Internal();

        /// <summary>
        /// Sets the metadata associated with the save slot.
        /// </summary>
        /// <param name="data">Data.</param>
        /// <returns><c>true</c>, if the metadata was set, <c>false</c> otherwise.</returns>
        public bool SetData( string data )
        {
            return SetData_Internal( data );
        }

        /// <summary>
        /// Gets the arbitrary filenames in the save slot directory.
        /// </summary>
        /// <value>The filenames.</value>
        public IEnumerable<string> Filenames => GetFilenames_Internal();

        /// <summary>
        /// Checks if a file exists.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns>true if the file exists, false otherwise.</returns>
        public bool FileExists( string filename )
        {
            return FileExists_Internal( filename );
        }

        /// <summary>
        /// Deletes a file in the current save slot.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns>true if successful, false otherwise.</returns>
        public bool DeleteFile( string filename )
        {
            return DeleteFiles_Internal( new[] { filename } );
        }

        /// <summary>
        /// Deletes multiple files in teh current slot.
        /// </summary>
        /// <param name="filenames">The filenames.</param>
        /// <returns>true if successful, false otherwise.</returns>
        public bool DeleteFiles( IEnumerable<string> filenames )
        {
            // The sequence is copied to an array once, so a lazy query is evaluated only a single
            // time before deletion.
            return DeleteFiles_Internal( filenames != null ? filenames.ToArray() : null );
        }

        /// <summary>
        /// Deletes all files in the current slot.
        /// </summary>
        public bool DeleteAllFiles()
        {
            return DeleteAllFiles_Internal();
        }

        /// <summary>
        /// Writes binary data to a file in the current save slot.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="data">The file data.</param>
        /// <returns>true if successful, false otherwise.</returns>
        public bool WriteBinaryFile( string filename , byte[] data )
        {
            // A blank name or null data is refused before the subclass is called, so
            // implementations never see those inputs.
            if ( string.IsNullOrWhiteSpace( filename ) || data == null )
            {
                return false;
            }

            return WriteFile_Internal( filename , data );
        }

        /// <summary>
        /// Reads binary data from a file in the current save slot.  The data may be null even if this returns true (success).
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="data">The file data.</param>
        /// <returns>true if successful, false otherwise.</returns>
        public bool ReadBinaryFile( string filename , out byte[] data )
        {
            if ( string.IsNullOrWhiteSpace( filename ) )
            {
                data = null;
                return false;
            }

            return ReadFile_Internal( filename , out data );
        }

        /// <summary>
        /// Writes text data to a file in the current save slot.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="text">The string data.</param>
        /// <returns>true if successful, false otherwise.</returns>
        public bool WriteTextFile( string filename , string text )
        {
            // A null text makes GetBytes throw rather than return false, so callers must not pass
            // null.
            var byteData = Encoding.UTF8.GetBytes( text );
            return WriteBinaryFile( filename , byteData );
        }

        /// <summary>
        /// Reads text data to a file in the current save slot.  The data may be null even if this returns true (success).
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="text">The string data.</param>
        /// <returns>true if successful, false otherwise.</returns>
        public bool ReadTextFile( string filename , out string text )
        {
            byte[] byteData;
            if ( ReadBinaryFile( filename , out byteData ) )
            {
                // Decoding assumes UTF-8 to match WriteTextFile; if a subclass returns null bytes
                // with success, GetString throws.
                text = Encoding.UTF8.GetString( byteData );
                return true;
            }

            text = null;
            return false;
        }

        protected BaseSaveSlot()
        {
        }
    }
}
