/*
 * Declares the contract for an achievements service. Callers look achievements up by id or by
 * completion state, and mark them complete or incomplete one at a time or in batches.
 * AchievementChanged passes the achievement together with its new completion flag.
 */
using System.Collections.Generic;

namespace Scaffold.Achievements {
	public interface IAchievementsManager {
		public delegate void AchievementChangedDelegate(Achievement achievement, bool isCompleted);

		event AchievementChangedDelegate AchievementChanged;

		bool AreAchievementsReady { get; }

		IEnumerable<string> AllAchievementIds { get; }

		IEnumerable<Achievement> AllAchievements { get; }
		IEnumerable<Achievement> CompletedAchievements { get; }
		IEnumerable<Achievement> InProgressAchievements { get; }

		Achievement GetAchievement(string achievementId);

		bool IsComplete(Achievement achievement);

		void ResetAll(bool notify);

		void SetCompleted(IEnumerable<Achievement> achievements, bool isCompleted, bool notify);

		/// <summary>
		/// Unlike the batch overload, this form returns a bool, so only the single form gives a
		/// result for each achievement.
		/// </summary>
		bool SetCompleted(Achievement achievement, bool isCompleted, bool notify);
	}
}
