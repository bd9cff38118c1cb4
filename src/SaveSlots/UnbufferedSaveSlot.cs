/*
 * Implements a save slot as a folder on disk, where every file write, every delete and every
 * metadata change goes straight to the file system. The constructor makes sure the folder exists
 * and reads "Metadata.dat" if it is present, so emptiness, data and timestamp are known at once.
 * Load, Unload and Commit only set flags because nothing is buffered. The write and delete methods
 * raise slot events themselves, after the disk operation succeeds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Scaffold.Platform;

namespace Scaffold.SaveSlots
{
    internal class UnbufferedSaveSlot : BaseSaveSlot
    {
        #region State

        /// <summary>
        /// Null means the slot is empty; it is created by the first SetData and set back to null by
        /// Erase.
        /// </summary>
        private SaveSlotMetadata m_Metadata = null;

        #endregion
                
        #region Constructors

        public UnbufferedSaveSlot(string path)
        {
            Path = path;

            if (!FileSystem.DirectoryExists(Path))
            {
                // The folder is created up front so that later writes can go straight into it.
                FileSystem.CreateDirectory(Path);
            }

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
            // Files are removed before the metadata, which the file list leaves out.
            DeleteAllFiles_Internal();
            FileSystem.DeleteFile(GetMetadataFilename());
            m_Metadata = null;

            HasChanges = false;

            RaiseErased();
        }

        protected override IEnumerable<string> GetFilenames_Internal()
        {
            // Names are made relative to the slot folder so they match the names callers pass to
            // read, write and delete; the metadata file is not one of the slot's files.
            return FileSystem.GetFiles(Path).Where(p => p != GetMetadataFilename()).Select(p => System.IO.Path.GetRelativePath(Path, p));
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

            if (m_Metadata == null)
            {
                m_Metadata = new SaveSlotMetadata();
                HasChanges = true;
                changed = true;
            }

            if (m_Metadata.Data != data)
            {
                m_Metadata.Timestamp = DateTime.Now;
                m_Metadata.Data = data;
                HasChanges = true;
                changed = true;
            }

            // Metadata is written on every call, even when nothing changed, because no later step
            // writes it; HasChanges stays set until Commit clears it.
            SaveMetadata();

            if (changed)
            {
                RaiseChanged();
            }

            // We are in control of the settings so this should always succeed
            return true;
        }

        protected override bool Load_Internal()
        {
            // Files are read straight from disk, so loading does nothing beyond setting the flag
            // that reads check.
            IsLoaded = true;
            return true;
        }

        protected override void Unload_Internal()
        {
            IsLoaded = false;
        }

        protected override bool Commit_Internal()
        {
            // Every change was already written when it happened, so Commit only clears the flag
            // and always returns true.
            HasChanges = false;
            return true;
        }

        protected override bool FileExists_Internal(string filename)
        {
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

            // The events carry the name the caller gave, as the deleted event and the file list do.
            string fullFilename = System.IO.Path.Combine(Path, filename);

            // The existence check made before writing decides which event fires: overwriting a
            // file gives FileModified and a new name gives FileCreated.
            bool existed = FileSystem.FileExists(fullFilename);
            if (!FileSystem.WriteBinary(fullFilename, data))
            {
                Log.Error("WriteFile: Error writing file: filename=" + fullFilename);
                return false;
            }
            if (existed)
            {
                RaiseFileModified(filename);
            }
            else
            {
                RaiseFileCreated(filename);
            }
            RaiseChanged();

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

            // The name is joined to the slot folder, e.g. "save.bin" in "Slots/A" becomes
            // "Slots/A/save.bin"; under Path.Combine rules a rooted name replaces the folder.
            filename = System.IO.Path.Combine(Path, filename);

            if (!FileSystem.ReadBinaryFile(filename, out data))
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
                Log.Error("DeleteFiles: No filenames specified");
                return false;
            }
                        
            List<string> deleted = new List<string>();
            foreach (string filename in filenames)
            {
                string fullFilename = System.IO.Path.Combine(Path, filename);
                // FileSystem.DeleteFile returns false for a missing file, so names that do not
                // exist are skipped and left out of the deleted event.
                if (FileSystem.DeleteFile(fullFilename))
                {
                    deleted.Add(filename);
                }
            }

            if (deleted.Any())
            {
                RaiseFilesDeleted(deleted);
                RaiseChanged();
            }

            // Returns true when at least one file was removed, e.g. deleting "a" and "missing"
            // removes "a" and still returns true.
            return deleted.Any();
        }

        protected override bool DeleteAllFiles_Internal()
        {
            // Passes the relative names from Filenames through DeleteFiles_Internal, so one
            // FilesDeleted event covers them all; the result is true even when nothing was
            // deleted.
            DeleteFiles_Internal(Filenames.ToArray());
            return true;
        }

        #endregion

        #region Private Functions

        private string GetMetadataFilename()
        {
            // Gives a path such as "Slots/A/Metadata.dat", which the constructor reads and each
            // SetData rewrites.
            return System.IO.Path.Combine(Path, "Metadata.dat");
        }

        private void LoadMetadata()
        {
            string fullFilename = GetMetadataFilename();
            if (FileSystem.FileExists(fullFilename))
            {
                FileSystem.ReadTextFile(fullFilename, out string json);
                m_Metadata = Serialisation.FromJson<SaveSlotMetadata>(json);
            }
        }

        private void SaveMetadata()
        {
            if (m_Metadata == null)
            {
                return;
            }

            string fullFilename = GetMetadataFilename();
            string json = Serialisation.ToJson(m_Metadata);
            FileSystem.WriteTextFile(fullFilename, json);
        }

        #endregion
    }
}
