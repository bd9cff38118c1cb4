using System;
using System.Collections.Generic;

namespace Scaffold.SaveSlots
{
    /// <summary>
    /// Interface for a game save system that stores save game data to the file system, encrypting it if desired.
    /// 
    /// Storage relies on the ability to save the following kinds of data:
    /// 
    /// Global Data - Data that is common the entire game, regardless of the save slot that is chosen.
    /// This data is persistent and is always committed immediately (saved to storage).  It always exists, whether or not an action has been taken yet.
    /// 
    /// Slot Data - A data object that that can represent the vital elements of the current game.
    /// This data is semi-persistent and is committed to storage when the game is exited.  It always exists, whether or not an action has been taken yet.
    /// 
    /// Metadata - A data object each save slot that is associated with the save slot.
    /// This data is semi-persistent and is committed to storage when the game is exited, as well as whenever the data is changed.
    /// If an action has not been taken yet, the data is null.
    /// 
    /// Save Game Files - Arbitrary files that are part of the each save slot.
    /// This data is persistent and is committed to storage whenever the data is written.
    /// If an action has not been taken yet, there are no files.
    /// It's the responsibility of the owner of the save slot manager to determine when the current save slot should change.
    /// The save slot should only be change when the user has explicitly changed it (i.e. select or delete), and never as a side effect.
    /// 
    /// In general, metadata and save files are very similar, but serve slightly different purposes.
    /// 
    /// Metadata is stored in the save slot's metadata file and is suitable for small amounts of data used to represent the save state.
    /// It is appropriate for data where performance is critical since all metadata is held in memory during the game's lifetime and is not encrypted.
    /// However, changes to the metadata are only committed when the game exits, or the changes are flushed explicity, so it cannot be considered as a truly persistent store (like a cookie).
    /// This data must be able to be serialised/deserialsed to/from a string.
    /// 
    /// Save game files are also stored in the save slot folder, but can contain any kind of arbitrary data, both binary or text, and appear as separate files.
    /// As such, they are more appropriate for data that is optionally requested, read-only (after initial creation), and/or very large.
    /// This data can optionally be encrypted and the data is committed to the stroage as soon as it is written (but of course not when it is changed).
    /// This data can be serialised/deserialsed to/from a string or can be raw binary.
    /// </summary>
    public interface ISaveSlotsManager
    {
        /// <summary>
        /// Each event has its own delegate type, so handler signatures can change one at a time.
        /// </summary>
        delegate void ChangedHandler();
        delegate void SlotIDChangedHandler( int newSlotId );
        delegate void SlotChangedHandler( int slotId );
        delegate void SlotCreatedHandler( int slotId );
        delegate void SlotDeletedHandler( int slotId );

        /// <summary>
        /// Fired when anything changes in the save slots manager, including the slot metadata and the current save slot ID.
        /// </summary>
        event ChangedHandler Changed;

        /// <summary>
        /// Fired when the currently active save game slot changes.
        /// </summary>
        event SlotIDChangedHandler SlotIdChanged;

        /// <summary>
        /// Fired when a save slot changes in any way (created, deleted, saved, etc).
        /// </summary>
        event SlotChangedHandler SlotChanged;

        /// <summary>
        /// Fired when a new slot is created.
        /// </summary>
        event SlotCreatedHandler SlotCreated;

        /// <summary>
        /// Fired when an existing slot is deleted.
        /// </summary>
        event SlotDeletedHandler SlotDeleted;

        /// <summary>
        /// Gets the base directory where all the save slots are stored.
        /// </summary>
        /// <value>The base directory.</value>
        string BaseDirectory { get; }

        /// <summary>
        /// Gets the total number of save slots.
        /// </summary>
        int NumSlots { get; }

        /// <summary>
        /// Gets a value indicating whether anything has changed since the last commit.
        /// </summary>
        /// <value><c>true</c> if has changes; otherwise, <c>false</c>.</value>
        bool HasChanges { get; }

        /// <summary>
        /// Gets a value indicating whether a slot has changes.
        /// </summary>
        /// <returns><c>true</c>, if the specified slot has changes, of <c>false</c> otherwise.</returns>
        bool SlotHasChanges( int slotId );

        /// <summary>
        /// Commits any changes.
        /// </summary>
        void Commit();

        /// <summary>
        /// Sets up a slot as new.  All files, data, and timestamp are erased.
        /// </summary>
        /// <returns>true if successful, false otherwise.</returns>
        bool NewSlot( int slotId );

        /// <summary>
        /// Erases all files and the timestamp and sets the metadata to null.
        /// </summary>
        /// <returns>true if successful, false otherwise.</returns>
        bool DeleteSlot( int slotId );

        /// <summary>
        /// Erases all files and the timestamp and sets the metadata to null for all the slots.
        /// </summary>
        /// <returns>true if successful, false otherwise.</returns>
        bool DeleteAllSlots();

        /// <summary>
        /// Sets the current save slot.
        /// </summary>
        /// <param name="slotId">Slot identifier.</param>
        bool SetSlotID( int slotId );

        /// <summary>
        /// Clears the save slot (no slot is currently active).
        /// </summary>
        void ClearSlotID();

        /// <summary>
        /// Gets the currently selected slot.
        /// </summary>
        /// <returns>The slot identifier.</returns>
        int SlotId { get; }

        /// <summary>
        /// Gets whether a slot is empty.  A slot that has been created or written will not be empty.  Empty slots are new, or newly deleted slots.
        /// </summary>
        /// <param name="slotId">The slot ID.</param>
        /// <returns>true if the slot is empty, false otherwise.</returns>
        bool IsEmpty( int slotId );

        /// <summary>
        /// Gets the timestamp where the data in the slot was last saved.
        /// </summary>
        /// <param name="slotId">Slot ID.</param>
        /// <returns>The timestamp.</returns>
        DateTime? GetTimestamp( int slotId );

        /// <summary>
        /// Sets metadata for the specified slot.
        /// </summary>
        /// <param name="slotId">Slot ID.</param>
        /// <param name="data">Data.</param>
        /// <returns>true if successful, false otherwise.</returns>
        bool SetMetadata( int slotId , string data );

        /// <summary>
        /// Gets metadata for the specified slot.
        /// </summary>
        /// <param name="slotId">Slot ID.</param>
        /// <returns>The metadata.</returns>
        string GetMetadata( int slotId );

        /// <summary>
        /// Sets the global metadata. The storage and format of the data is unspecified.
        /// </summary>
        /// <param name="data">The optional metadata.</param>
        bool SetGlobalMetadata( string data );

        /// <summary>
        /// Gets the global metadata. The storage and format of the data is unspecified.
        /// </summary>
        /// <returns>The metadata, or null if none exists..</returns>
        string GetGlobalMetadata();

        /// <summary>
        /// Gets the arbitrary filenames of the current slot. If no slot is loaded, an empty collection is returned.
        /// </summary>
        /// <returns>The filenames.</returns>
        IEnumerable<string> Filenames { get; }

        /// <summary>
        /// Checks if a file exists.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns>true if the file exists, false otherwise.</returns>
        bool FileExists( string filename );

        /// <summary>
        /// Deletes a file in the current slot.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns>true if successful, false otherwise.</returns>
        bool DeleteFile( string filename );

        /// <summary>
        /// Deletes multiple files in the current slot.
        /// </summary>
        /// <param name="filenames">The filenames.</param>
        /// <returns>true if successful, false otherwise.</returns>
        bool DeleteFiles( IEnumerable<string> filenames );

        /// <summary>
        /// Deletes all files in the current slot.
        /// </summary>
        /// <returns>true if successful, false otherwise.</returns>
        bool DeleteAllFiles();

        /// <summary>
        /// Writes binary data to a file in the current slot.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="data">The file data.</param>
        /// <returns>true if successful, false otherwise.</returns>
        bool WriteBinaryFile( string filename , byte[] data );

        /// <summary>
        /// Reads binary data from a file in the current slot.  The data may be null even if this returns true (success).
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="data">The file data.</param>
        /// <returns>true if successful, false otherwise.</returns>
        bool ReadBinaryFile( string filename , out byte[] data );

        /// <summary>
        /// Writes text data to a file in the current slot.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="text">The string data.</param>
        /// <returns>true if successful, false otherwise.</returns>
        bool WriteTextFile( string filename , string text );

        /// <summary>
        /// Reads text data from a file in the current slot.  The data may be null even if this returns true (success).
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="text">The string data.</param>
        /// <returns>true if successful, false otherwise.</returns>
        bool ReadTextFile( string filename , out string text );
    }
}
