/*
 * Implements a save slot stored as two files beside the slot path: a ".dat" metadata file holding
 * the slot's text data and timestamp, and a ".slot" container accessed through a
 * BufferedFileSystem. The constructor reads only the metadata, so emptiness, data and timestamp
 * are known before Load. Load opens the container and subscribes to its events; those events mark
 * the slot as changed and are re-raised as the slot's own file events. Commit writes the container
 * first and the metadata second, and clears HasChanges only when both writes succeed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Scaffold.Platform;

namespace Scaffold.SaveSlots
{
    /// <summary>
    /// Slot whose files live in a single buffered container beside a separate metadata file.
    /// Changes stay in memory until Commit, and Unload commits pending changes before dropping the
    /// buffer; when that commit fails the slot stays loaded.
    /// </summary>
    internal class BufferedSaveSlot : BaseSaveSlot
    {
        #region State

        /// <summary>
        /// Null means the slot is empty; it is filled by reading the metadata file, by SetData, by
        /// Load, or by a change reported from the container.
        /// </summary>
        private SaveSlotMetadata m_Metadata = null;
        /// <summary>
        /// Set by LoadFileSystem and cleared by UnloadFileSystem or DeleteFileSystem; file
        /// operations check it to see whether a container is open.
        /// </summary>
        private BufferedFileSystem m_Files = null;

        #endregion

        #region Constructors

        public BufferedSaveSlot(string path)
        {
            // Path is the slot's base name, and both file paths come from swapping its extension,
            // e.g. "Slots/Slot1" gives "Slots/Slot1.dat" and "Slots/Slot1.slot".
            Path = path;

            LoadMetadata();
        }

        #endregion

        #region BaseSaveSlot Implementation

        protected override bool IsEmpty_Internal()
        {
            return m_Metadata == null;
        }

        protected override void Erase_Internal()
        {
            // Both the metadata file and the container file are deleted, so the slot reads as
            // empty until data is set or it is loaded again; an open slot gets an empty container.
            DeleteMetadata();
            DeleteFileSystem();
            if (IsLoaded)
            {
                LoadFileSystem();
            }

            HasChanges = false;

            RaiseErased();
        }

        protected override IEnumerable<string> GetFilenames_Internal()
        {
            // Before Load or after Unload no container is open, so the slot lists no files even if
            // the .slot file exists on disk.
            return m_Files?.Filenames ?? Enumerable.Empty<string>();
        }

        protected override DateTime? GetTimestamp_Internal()
        {
            return m_Metadata?.Timestamp;
        }

        protected override string GetData_Internal()
        {
            return m_Metadata?.Data;
        }

        protected override bool SetData_Internal(string data)
        {
            bool changed = false;

            // Creating the metadata counts as a change by itself, so the slot stops reading as
            // empty and is written at the next Commit even if the data then compares equal.
            if (m_Metadata == null)
            {
                m_Metadata = new SaveSlotMetadata();
                HasChanges = true;
                changed = true;
            }

            if (m_Metadata.Data != data)
            {
                // The timestamp changes only when the text actually differs, so setting the same
                // data again neither touches it nor raises Changed.
                m_Metadata.Timestamp = DateTime.Now;
                m_Metadata.Data = data;
                HasChanges = true;
                changed = true;
            }

            if (changed)
            {
                RaiseChanged();
            }

            // We are in control of the settings so this should always succeed
            return true;
        }

        protected override bool Load_Internal()
        {
            if (IsLoaded)
            {
                Log.Error("Load: Already loaded.");
                return false;
            }

            // A container left over from an earlier load would still hold this slot's event
            // subscriptions, so Load refuses instead of creating a second one.
            if (m_Files != null)
            {
                Log.Error("Load: File system already exists.");
                return false;
            }

            LoadFileSystem();

            // A slot with no metadata file gets fresh metadata on Load and is flagged as changed,
            // so the first Commit or Unload writes the .dat file.
            if (m_Metadata == null)
            {
                m_Metadata = new SaveSlotMetadata();
                HasChanges = true;
            }

            IsLoaded = true;

            return true;
        }

        protected override void Unload_Internal()
        {
            // Pending changes are written before the container is dropped; a failed commit keeps
            // the slot loaded, so the buffered writes are not lost and a later Commit can retry.
            if (HasChanges && !Commit())
            {
                return;
            }

            UnloadFileSystem();

            IsLoaded = false;
        }

        protected override bool Commit_Internal()
        {
            if (!HasChanges)
            {
                // Returns false when nothing is pending, so a false result means either that there
                // was no work or that a write failed; Unload calls this only when HasChanges is
                // set.
                return false;
            }

            // If the container write fails, the metadata is not written and HasChanges stays set,
            // so a later Commit retries both.
            if (m_Files != null && !m_Files.Commit())
            {
                Log.Error("Commit: failed to commit the file system.");
                return false;
            }

            if (!SaveMetadata())
            {
                Log.Error("Commit: failed to save the metadata.");
                return false;
            }

            HasChanges = false;

            return true;
        }

        protected override bool FileExists_Internal(string filename)
        {
            // Checks the list of buffered names, so every name reports false before Load.
            return !string.IsNullOrWhiteSpace(filename) && Filenames.Contains(filename);
        }

        protected override bool WriteFile_Internal(string filename, byte[] data)
        {
            if (string.IsNullOrWhiteSpace(filename))
            {
                Log.Error("WriteFile: No filename specified.");
                return false;
            }
            if (data == null)
            {
                Log.Error("WriteFile: No data specified.");
                return false;
            }
            if (m_Files == null)
            {
                Log.Error("WriteFile: Slot is not loaded.");
                return false;
            }

            // The write goes into the container held in memory and reaches disk only when Commit
            // runs.
            if (!m_Files.WriteBinaryFile(filename, data))
            {
                Log.Error("WriteFile: Error writing file: filename=" + filename);
                return false;
            }

            return true;
        }

        protected override bool ReadFile_Internal(string filename, out byte[] data)
        {
            if (string.IsNullOrWhiteSpace(filename))
            {
                Log.Error("ReadFile: No filename specified.");
                data = null;
                return false;
            }
            if (!IsLoaded)
            {
                Log.Error("ReadFile: Slot is not loaded.");
                data = null;
                return false;
            }
            if (m_Files == null)
            {
                Log.Error("ReadFile: File system does not exist.");
                data = null;
                return false;
            }

            if (!m_Files.ReadBinaryFile(filename, out data))
            {
                Log.Error("ReadFile: Error reading file: filename=" + filename);
                data = null;
                return false;
            }

            return true;
        }

        protected override bool DeleteFiles_Internal(params string[] filenames)
        {
            if (filenames == null || filenames.Length == 0)
            {
                Log.Error("DeleteFiles: No filename specified.");
                return false;
            }
            if (!IsLoaded)
            {
                Log.Error("DeleteFiles: Slot is not loaded.");
                return false;
            }
            if (m_Files == null)
            {
                Log.Error("DeleteFiles: File system does not exist.");
                return false;
            }

            // The result and the delete events come from the container; the deletions reach disk
            // at Commit.
            return m_Files.DeleteFiles(filenames);
        }

        protected override bool DeleteAllFiles_Internal()
        {
            if (!IsLoaded)
            {
                Log.Error("DeleteFiles: Slot is not loaded.");
                return false;
            }
            if (m_Files == null)
            {
                Log.Error("DeleteFiles: File system does not exist.");
                return false;
            }

            return m_Files.DeleteAllFiles();
        }

        #endregion

        #region Private Functions

        private string GetMetadataFilename()
        {
            return System.IO.Path.ChangeExtension(Path, ".dat");
        }

        private void DeleteMetadata()
        {
            FileSystem.DeleteFile(GetMetadataFilename());
            m_Metadata = null;
        }

        private void LoadMetadata()
        {
            m_Metadata = null;

            string fullFilename = GetMetadataFilename();
            if (Platform.FileSystem.FileExists(fullFilename))
            {
                Platform.FileSystem.ReadTextFile(fullFilename, out string json);
                m_Metadata = SaveSlotMetadata.FromJson(json);
            }
        }

        private bool SaveMetadata()
        {
            if (m_Metadata == null)
            {
                // No metadata means nothing to write, and that counts as success so Commit can
                // still finish.
                return true;
            }

            string fullFilename = GetMetadataFilename();
            string json = m_Metadata.ToJson();
            return Platform.FileSystem.WriteTextFile(fullFilename, json);
        }

        private string GetFileSystemFilename()
        {
            return System.IO.Path.ChangeExtension(Path, ".slot");
        }

        private void DeleteFileSystem()
        {
            FileSystem.DeleteFile(GetFileSystemFilename());
            m_Files = null;
        }

        private void LoadFileSystem()
        {
            m_Files = new BufferedFileSystem(GetFileSystemFilename());
            // Container events are routed into this slot: Changed marks pending work, and the
            // other three are re-raised as slot events.
            m_Files.Changed += Files_Changed;
            m_Files.FileCreated += Files_FileCreated;
            m_Files.FileModified += Files_FileModified;
            m_Files.FilesDeleted += Files_FilesDeleted;
        }

        private void UnloadFileSystem()
        {
            if (m_Files != null)
            {
                m_Files.Changed -= Files_Changed;
                m_Files.FileCreated -= Files_FileCreated;
                m_Files.FileModified -= Files_FileModified;
                m_Files.FilesDeleted -= Files_FilesDeleted;
            }
            m_Files = null;
        }

        private void Files_Changed()
        {
            // A file change on a slot without metadata creates it, so a slot that holds only files
            // still gets a .dat file and stops reading as empty.
            if (m_Metadata == null)
            {
                m_Metadata = new SaveSlotMetadata();
            }

            m_Metadata.Timestamp = DateTime.Now;
            HasChanges = true;
        }

        private void Files_FileCreated(string filename)
        {
            // Each container file event is re-raised with the same name and then followed by the
            // slot's general Changed event.
            RaiseFileCreated(filename);
            RaiseChanged();
        }

        private void Files_FileModified(string filename)
        {
            RaiseFileModified(filename);
            RaiseChanged();
        }

        private void Files_FilesDeleted(IEnumerable<string> filenames)
        {
            RaiseFilesDeleted(filenames);
            RaiseChanged();
        }
                
        #endregion
    }
}
