/*
 * Keeps a set of named byte blobs in memory, loaded once from a single physical file at Path when
 * constructed, and writes them all back together only when Commit is called. Writes and deletes
 * change the in-memory dictionary, set HasChanges and raise the matching per-file event followed
 * by Changed, while reads never touch disk. On commit the whole set is serialised to JSON,
 * compressed and written as one text file. On load, text not starting with '{' is decompressed
 * first, so plain JSON files load as well.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using Scaffold.Platform;
using UnityEngine;

namespace Scaffold.SaveSlots
{
	internal class BufferedFileSystem
	{
		public BufferedFileSystem(string path)
		{
			Path = path;
			// Load failures are logged and leave the buffer empty, and the constructor ignores the
			// result, so a missing or unreadable file looks like an empty slot.
			ReadFromPhysical();
		}

		public string Path { get; private set; }
		/// <summary>
		/// True after any write or delete that altered the buffer, and stays true until a Commit
		/// succeeds.
		/// </summary>
		public bool HasChanges { get; private set; }
		public IEnumerable<string> Filenames => GetFilenames_Internal();

		public bool FileExists(string filename)
		{
			return !string.IsNullOrWhiteSpace(filename) && Filenames.Contains(filename);
		}

		public bool Commit()
		{
			return Commit_Internal();
		}

		public bool WriteBinaryFile(string filename, byte[] data)
		{
			return !string.IsNullOrWhiteSpace(filename) &&
				data != null &&
				WriteFile_Internal(filename, data);
		}

		public bool ReadBinaryFile(string filename, out byte[] data)
		{
			if (!string.IsNullOrWhiteSpace(filename))
				return ReadFile_Internal(filename, out data);

			data = null;
			return false;
		}

		public bool WriteTextFile(string filename, string text)
		{
			var data = Encoding.UTF8.GetBytes(text);
			return WriteBinaryFile(filename, data);
		}

		public bool ReadTextFile(string filename, out string text)
		{
			if (ReadBinaryFile(filename, out var data))
			{
				text = Encoding.UTF8.GetString(data);
				return true;
			}

			text = null;
			return false;
		}

		public bool DeleteFile(string filename)
		{
			return DeleteFiles_Internal(filename);
		}

		public bool DeleteFiles(IEnumerable<string> filenames)
		{
			return filenames != null && DeleteFiles_Internal(filenames.ToArray());
		}

		public bool DeleteAllFiles()
		{
			return DeleteAllFiles_Internal();
		}

		public delegate void ChangedHandler();
		public event ChangedHandler Changed;

		public delegate void FileCreatedHandler(string filename);
		public event FileCreatedHandler FileCreated;

		public delegate void FileModifiedHandler(string filename);
		public event FileModifiedHandler FileModified;

		public delegate void FilesDeletedHandler(IEnumerable<string> filenames);
		public event FilesDeletedHandler FilesDeleted;

		/// <summary>
		/// Returns the dictionary's live key view, so enumerating Filenames while writing or
		/// deleting throws InvalidOperationException.
		/// </summary>
		private IEnumerable<string> GetFilenames_Internal()
		{
			return m_Files.Keys;
		}

		private bool Commit_Internal()
		{
			if (HasChanges)
			{
				// Cleared only once the write succeeded, so a later Commit retries a failed one.
				HasChanges = !WriteToPhysical();
				return !HasChanges;
			}

			// Nothing pending counts as success, with no disk access.
			return true;
		}

		private bool WriteFile_Internal(string filename, byte[] data)
		{
			if (!string.IsNullOrWhiteSpace(filename) && data != null)
			{
				// A new name raises FileCreated, and an existing name raises FileModified only
				// when the bytes differ; writing {1,2} over a stored {1,2} returns true but
				// changes nothing and raises no event.
				var raiseFileCreated = !m_Files.TryGetValue(filename, out var existingData);
				var raiseFileModified = !raiseFileCreated && !data.SequenceEqual(existingData);
				if (raiseFileCreated || raiseFileModified)
				{
					m_Files[filename] = data;
					HasChanges = true;

					if (raiseFileCreated)
						RaiseFileCreated(filename);
					else
						RaiseFileModified(filename);

					RaiseChanged();
				}

				return true;
			}

			return false;
		}

		private bool ReadFile_Internal(string filename, out byte[] data)
		{
			if (!string.IsNullOrWhiteSpace(filename))
				return m_Files.TryGetValue(filename, out data);

			data = null;
			return false;
		}

		/// <summary>
		/// Names that are not stored are skipped, and the result is true only if at least one file
		/// was removed; deleting {a, x} with only a stored reports just [a] to FilesDeleted.
		/// </summary>
		private bool DeleteFiles_Internal(params string[] filenames)
		{
			var anyChanged = false;
			if (filenames != null)
			{
				var changedFilenames = new List<string>();
				foreach (var filename in filenames)
				{
					if (m_Files.Remove(filename))
					{
						changedFilenames.Add(filename);
						anyChanged = true;
					}
				}

				if (anyChanged)
				{
					HasChanges = true;
					RaiseFilesDeleted(changedFilenames);
					RaiseChanged();
				}
			}

			return anyChanged;
		}

		private bool DeleteAllFiles_Internal()
		{
			if (m_Files.Any())
			{
				// Names are copied first because Filenames is a live view of the keys that Clear
				// empties.
				var changedFilenames = Filenames.ToArray();
				m_Files.Clear();
				RaiseFilesDeleted(changedFilenames);
				RaiseChanged();
				HasChanges = true;
			}

			// Returns true even when there was nothing to delete.
			return true;
		}

		private FilesInfo ToFilesInfo()
		{
			return new FilesInfo
			{
				Files = m_Files.Select(f => new FileInfo
				{
					Filename = f.Key,
					Data = f.Value,
				}).ToArray(),
			};
		}

		private bool FromFilesInfo(FilesInfo filesInfo)
		{
			// A null Files array, which is what FromJson returns on failure, leaves the buffer
			// untouched and reports failure.
			if (filesInfo.Files != null)
			{
				m_Files.Clear();
				foreach (var file in filesInfo.Files)
				{
					// If the stored data repeats a filename, the last entry wins.
					m_Files[file.Filename] = file.Data;
				}

				return true;
			}

			return false;
		}

		private static string ToJson(FilesInfo filesInfo)
		{
			return Serialisation.ToJson(filesInfo);
		}

		private static FilesInfo FromJson(string json)
		{
			try
			{
				if (!string.IsNullOrWhiteSpace(json))
				{
					return Serialisation.FromJson<FilesInfo>(json);
				}
			}
			catch (Exception e)
			{
				Log.Exception(e);
			}

			// Empty or unparseable JSON yields a default FilesInfo whose Files is null, which
			// FromFilesInfo rejects.
			return new FilesInfo();
		}

		private bool WriteToPhysical()
		{
			try
			{
				var json = ToJson(ToFilesInfo());
				if (json != null)
				{
					json = CompressionHelper.CompressString(json);
					// Replaces the whole physical file in one write; any exception is logged and
					// reported as a failed commit, so HasChanges stays set.
					return FileSystem.WriteTextFile(Path, json);
				}
			}
			catch (Exception e)
			{
				Log.Exception(e);
			}

			return false;
		}

		private bool ReadFromPhysical()
		{
			try
			{
				if (FileSystem.FileExists(Path))
				{
					FileSystem.ReadTextFile(Path, out var json);
					// Text starting with '{' is read as uncompressed JSON, and anything else goes
					// through DecompressString first.
					if (json.Length > 0 && json[0] != '{')
						json = CompressionHelper.DecompressString(json);
					return FromFilesInfo(FromJson(json));
				}
			}
			catch (Exception e)
			{
				Log.Exception(e);
			}

			// Reached when the file is missing or an exception was thrown, so the buffer ends up
			// empty.
			m_Files.Clear();
			return false;
		}

		private void RaiseChanged()
		{
			Changed?.Invoke();
		}

		private void RaiseFileCreated(string filename)
		{
			FileCreated?.Invoke(filename);
		}

		private void RaiseFileModified(string filename)
		{
			FileModified?.Invoke(filename);
		}

		private void RaiseFilesDeleted(IEnumerable<string> filenames)
		{
			FilesDeleted?.Invoke(filenames);
		}

		private readonly Dictionary<string, byte[]> m_Files = new Dictionary<string, byte[]>();

		[Serializable]
		private struct FilesInfo
		{
			public FileInfo[] Files;
		}

		[Serializable]
		private struct FileInfo
		{
			public string Filename;
			public byte[] Data;
		}
	}
}
