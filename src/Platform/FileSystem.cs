/*
 * Wraps System.IO file and directory calls so that failures come back as return values instead of
 * exceptions. Each public method forwards to a private counterpart, which catches any exception,
 * passes it to Log.Exception and reports failure as false, an empty sequence or a null out value.
 * The create, delete and list calls check existence first, so they also return false or empty when
 * there is nothing to do, not only when something went wrong.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Scaffold.Platform
{
    public static class FileSystem
    {
        #region Public API

        public static bool DirectoryExists(string directory)
        {
            return DirectoryExists_Internal(directory);
        }

        public static bool CreateDirectory(string directory)
        {
            return CreateDirectory_Internal(directory);
        }

        /// <summary>
        /// deleteContents defaults to true, so a folder is removed with everything in it; with
        /// false, Directory.Delete throws on a non-empty folder, and that is logged and returned as
        /// false.
        /// </summary>
        public static bool DeleteDirectory(string directory, bool deleteContents = true)
        {
            return DeleteDirectory_Internal(directory, deleteContents);
        }

        public static bool FileExists(string filename)
        {
            return FileExists_Internal(filename);
        }

        /// <summary>
        /// Returns only top-level files, as paths built from the given folder, e.g. "Slots/A"
        /// yields "Slots/A/x.bin"; a missing folder or an error gives an empty sequence, never
        /// null.
        /// </summary>
        public static IEnumerable<string> GetFiles(string directory)
        {
            return GetFiles_Internal(directory);
        }

        public static bool DeleteFile(string filename)
        {
            return DeleteFile_Internal(filename);
        }

        public static bool WriteTextFile(string filename, string text)
        {
            return WriteTextFile_Internal(filename, text);
        }

        public static bool WriteBinary(string filename, byte[] data)
        {
            return WriteBinary_Internal(filename, data);
        }

        public static bool ReadTextFile(string filename, out string text)
        {
            return ReadTextFile_Internal(filename, out text);
        }

        public static bool ReadBinaryFile(string filename, out byte[] data)
        {
            return ReadBinaryFile_Internal(filename, out data);
        }

        #endregion

        #region Private Functions

        private static bool DirectoryExists_Internal(string directory)
        {
            // Not wrapped in try/catch because Directory.Exists and File.Exists return false for
            // bad or null paths rather than throwing.
            return System.IO.Directory.Exists(directory);
        }

        private static bool CreateDirectory_Internal(string directory)
        {
            try
            {
                // A folder that already exists returns false, so false means either that the
                // folder was already there or that creation failed.
                if (!System.IO.Directory.Exists(directory))
                {
                    System.IO.Directory.CreateDirectory(directory);
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }

            return false;
        }

        private static bool DeleteDirectory_Internal(string directory, bool deleteContents = true)
        {
            try
            {
                if (System.IO.Directory.Exists(directory))
                {
                    System.IO.Directory.Delete(directory, deleteContents);
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }

            return false;
        }

        private static bool FileExists_Internal(string filename)
        {
            return System.IO.File.Exists(filename);
        }
        
        private static IEnumerable<string> GetFiles_Internal(string directory)
        {
            try
            {
                if (System.IO.Directory.Exists(directory))
                {
                    return System.IO.Directory.GetFiles(directory);
                }
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }

            // Both the missing-folder path and the exception path end here, so callers can
            // enumerate the result without a null check.
            return Enumerable.Empty<string>();
        }

        private static bool DeleteFile_Internal(string filename)
        {
            try
            {
                if (System.IO.File.Exists(filename))
                {
                    // The existence check makes a missing file return false, whereas File.Delete
                    // on its own would succeed silently.
                    System.IO.File.Delete(filename);
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }

            return false;
        }

        private static bool WriteTextFile_Internal(string filename, string text)
        {
            try
            {
                // WriteAllText creates or overwrites the whole file but does not create missing
                // parent folders, so a missing directory ends in the catch and returns false.
                System.IO.File.WriteAllText(filename, text);
                return true;
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }

            return false;
        }

        private static bool WriteBinary_Internal(string filename, byte[] data)
        {
            try
            {
                System.IO.File.WriteAllBytes(filename, data);
                return true;
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }

            return false;
        }

        private static bool ReadTextFile_Internal(string filename, out string text)
        {
            try
            {
                text = System.IO.File.ReadAllText(filename);
                return true;
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }

            // On failure the out value is null, so callers must test the return value before using
            // text.
            text = null;
            return false;
        }

        private static bool ReadBinaryFile_Internal(string filename, out byte[] data)
        {
            try
            {
                data = System.IO.File.ReadAllBytes(filename);
                return true;
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }

            data = null;
            return false;
        }

        #endregion


    }
}
