/*
 * Gives Unity platform integrations a component base in which every capability property is false
 * and every action returns false without doing anything. A subclass overrides only the login,
 * achievement, leaderboard or review features its platform supports, and callers see false for the
 * rest.
 */
using UnityEngine;

namespace Scaffold.Platform
{
    public abstract class BasePlatformManager : MonoBehaviour, IPlatformManager
    {
        #region Constructors

        /// <summary>
        /// Protected, so only a subclass can build one; Unity normally creates it when the
        /// component is added.
        /// </summary>
        protected BasePlatformManager()
        {
        }

        #endregion

        #region IPlatformManager Implementation

        public virtual bool CanLogIn => false;
        public virtual bool CanLogOut => false;
        public virtual bool IsLoggedIn => false;

        /// <summary>
        /// Returns false to mean no login happened; the force flag is ignored here.
        /// </summary>
        public virtual bool LogIn(bool force = false)
        {
            return false;
        }

        public virtual bool LogOut()
        {
            return false;
        }

        public virtual bool AreAchievementsLoaded => false;

        public virtual bool CanShowAchievementsUI => false;

        public virtual bool ShowAchievementsUI()
        {
            return false;
        }

        public virtual bool SetAchievementCompleted(string achievementId, bool isCompleted)
        {
            return false;
        }

        public virtual bool IsAchievementCompleted(string achievementId)
        {
            return false;
        }

        public virtual bool SaveAchievements()
        {
            return false;
        }

        public virtual bool CanShowLeaderboardsUI => false;

        public virtual bool ShowLeaderboardsUI()
        {
            return false;
        }

        public virtual bool CanShowInAppReviewUI => false;

        /// <summary>
        /// The callback is never invoked here; an override that shows a review must call it itself.
        /// </summary>
        public virtual bool ShowInAppReviewUI(IPlatformManager.InAppReviewCallbackDelegate callback = null)
        {
            return false;
        }

        #endregion
    }
}
