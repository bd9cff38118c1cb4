/*
 * Debug monitor that lists every achievement ID on its own line. Hidden ones are tagged and
 * completed ones are shown in green. When no achievements manager is registered, it shows a single
 * error line.
 */
using System.Text;
using Scaffold.Achievements;
using UnityEngine;

namespace Scaffold.DebugMonitors
{
    [AddComponentMenu("Scaffold/Debug Monitors/Achievements Debug Monitor")]
    internal sealed class AchievementsDebugMonitor : BaseDebugMonitor
	{
        /// <summary>
        /// Reused on every call and cleared first, so each label holds one snapshot.
        /// </summary>
        private readonly StringBuilder m_Output = new StringBuilder();

        public override string Id { get { return "achievements"; } }
        public override string Title { get { return "Achievements"; } }

        protected override string GetLabel(Config config)
		{
            m_Output.Clear();

            IAchievementsManager achievements = Services.Get<IAchievementsManager>(false);
            if (achievements != null)
			{
                foreach(Achievement achievement in achievements.AllAchievements)
				{
                    // Hidden achievements get a suffix. Visible ones with a null ID show as an
                    // empty line.
                    string id = achievement.IsHidden ? achievement.Id + " (Hidden)" : (achievement.Id ?? "");
                    if (achievements.IsComplete(achievement))
					{
                        id = config.Green(id);
					}

                    m_Output.AppendLine(id);
				}
			}
            else
			{
                m_Output.AppendLine(config.Error("No Achievements Manager"));
			}

			return m_Output.ToString();
		}
	}
}
