using System.Collections.Generic;
using System.IO;
using System.Linq;
using Scaffold.Platform;
using UnityEngine;

namespace Scaffold.Achievements
{
	// A generic IPlatformManager
	internal sealed class GenericPlatformManager : BasePlatformManager
	{
		// types -------------------------------------------

		[System.Serializable] private struct AchievementsState
		{
			public List<string>			Completed;
		}

		// properties --------------------------------------
	
		public override bool		AreAchievementsLoaded		=> m_AreAchievementsLoaded;															// Returns 'true' if the achievements are loaded (from disk)
	
		// public methods ----------------------------------

		public override bool		SetAchievementCompleted		(string achievementID, bool isCompleted)
		{
			// Sanity check
			if (achievementID.IsNullOrWhiteSpace()) return false;
			
			// Add or remove the ID
			if (isCompleted == true)
			{
				// HashSet ignores a duplicate add, so completing twice still returns true and
				// keeps one entry.
				m_CompletedAchievementIDs.Add(achievementID);
			}
			else
			{
				// Removing an ID that is not present is a no-op and still reports success.
				m_CompletedAchievementIDs.Remove(achievementID);
			}
			
			// Done
			return true;
		}

		public override bool		IsAchievementCompleted		(string achievementID)
		{
			return m_CompletedAchievementIDs.Contains(achievementID);
		}
		
		public override bool		SaveAchievements			()
		{
			// Saves the whole set each time, compressed; the loader also accepts plain JSON.
			string json = Serialisation.ToJson(new AchievementsState { Completed = m_CompletedAchievementIDs.ToList() });
			json = CompressionHelper.CompressString(json);
			
			return FileSystem.WriteTextFile(GetFilename(), json);
		}
		
		// private methods ---------------------------------

		private void				LoadAchievements			()
		{
			string filename = GetFilename();

			// Load the file; a first run has none yet, so nothing is completed
			if (FileSystem.FileExists(filename) == false)
			{
				m_AreAchievementsLoaded = true;
				return;
			}
			if (FileSystem.ReadTextFile(filename, out string json) == false)
			{
				// An unreadable file leaves AreAchievementsLoaded false and the set empty.
				return;
			}
			
			// Process the file contents
			if (json.Length > 0 && json[0] != '{')
			{
				// Plain JSON starts with '{'; anything else is treated as compressed text, so both
				// formats load.
				json = CompressionHelper.DecompressString(json);
			}
			AchievementsState state = Serialisation.FromJson<AchievementsState>(json);
			
			// A file without a Completed list is ignored and leaves the loaded flag false.
			if (state.Completed == null) return;
			
			// Success
			m_CompletedAchievementIDs.Clear();
			// Replaces rather than merges, so IDs set before Start runs are dropped.
			m_CompletedAchievementIDs.AddRange(state.Completed);

			m_AreAchievementsLoaded = true;
		}

		private string				GetFilename					()		{ return Path.Combine(Application.persistentDataPath, "Achievements.dat"); }

		// mono behaviours ---------------------------------

		private void Awake() { Services.Register<IPlatformManager>(this); }
		/// <summary>
		/// Loading waits for Start so other services registered in Awake exist first.
		/// </summary>
		private void Start() { LoadAchievements(); }
		private void OnDestroy() { Services.Unregister<IPlatformManager>(this); }

		// private fields ------------------------------------

		private					bool				m_AreAchievementsLoaded;
		/// <summary>
		/// Saved IDs are kept even if no matching achievement asset exists.
		/// </summary>
		private readonly		HashSet<string>		m_CompletedAchievementIDs		= new();
	}
}
