/*
 * Declares the platform layer for login, achievements, leaderboards and in-app review. Each UI
 * action pairs a Can check with a Show call that returns a bool.
 */
namespace Scaffold.Platform {
	public interface IPlatformManager {
		/// <summary>
		/// Receives a success flag and an error string; ShowInAppReviewUI's callback defaults to
		/// null.
		/// </summary>
		public delegate void InAppReviewCallbackDelegate(bool success, string error);


		bool CanLogIn { get; }
		bool CanLogOut { get; }
		bool IsLoggedIn { get; }

		bool LogIn(bool force = false);
		bool LogOut();


        bool CanShowAchievementsUI { get; }
        bool ShowAchievementsUI();

		bool AreAchievementsLoaded { get; }
		bool SetAchievementCompleted(string achievementId, bool isCompleted);
		bool IsAchievementCompleted(string achievementId);
		bool SaveAchievements();


		bool CanShowLeaderboardsUI { get; }
		bool ShowLeaderboardsUI();


		bool CanShowInAppReviewUI { get; }
		bool ShowInAppReviewUI(InAppReviewCallbackDelegate callback = null);
	}
}
