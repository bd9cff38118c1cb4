/*
 * Tests the achievements manager end to end on a scene built in code. Load assembles the console
 * and an achievements object, fills the achievement list through private fields and records every
 * AchievementChanged event in m_Changes. Each test then checks completion state, console commands,
 * persistence across a player restart or a failure path. CompletedAchievementsSurviveARestart must
 * call Load again after Player.Start, because the restart leaves m_Manager pointing at the old
 * scene's component.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Scaffold.Achievements;
using Scaffold.Console;
using Scaffold.Platform;
using UnityEngine;
using Xunit;

namespace Scaffold.Tests
{
    public class AchievementsTests : PlayerTest
    {
        private IAchievementsManager m_Manager;
        /// <summary>
        /// Every AchievementChanged event as (id, isCompleted), in the order raised.
        /// ConsoleCompletesAndResets compares the whole sequence, so extra or reordered events fail
        /// it.
        /// </summary>
        private readonly List<(string, bool)> m_Changes = new List<(string, bool)>();

        /// <summary>
        /// The console, the generic platform manager and the achievements manager with a list of
        /// "a" (a null slot when first is null) and "b", as the example's scene holds them.
        /// </summary>
        private void Load(bool withPlatform = true, string first = "a")
        {
            Create("Console", typeof(CVarManager), typeof(ConsoleManager));
            var go = Create("Achievements");
            // The object stays inactive while components and fields are set, so the manager's
            // enable work at SetActive(true) already sees the list and the event handler.
            go.SetActive(false);
            if (withPlatform)
            {
                Add(go, "Scaffold.Achievements.GenericPlatformManager");
            }
            var list = ScriptableObject.CreateInstance<AchievementList>();
            Player.SetField(list, "m_Achievements", new[] { first, "b" }.Select(id =>
            {
                // A null first id puts a null entry in the list, which
                // NullSlotInTheListIsPassedOver relies on.
                var achievement = id == null ? null : ScriptableObject.CreateInstance<Achievement>();
                if (achievement != null)
                {
                    achievement.name = id;
                }
                return achievement;
            }).ToList());
            m_Manager = go.AddComponent<AchievementsManager>();
            Player.SetField(m_Manager, "m_Achievements", list);
            m_Manager.AchievementChanged += (a, isCompleted) => m_Changes.Add((a.Id, isCompleted));
            go.SetActive(true);
            Frames();
        }

        private string[] Completed => m_Manager.CompletedAchievements.Select(a => a.Id).ToArray();

        [Fact]
        public void CompletedAchievementsSurviveARestart()
        {
            Load();
            Assert.True(m_Manager.AreAchievementsReady);
            // With notify false the completion is stored but no AchievementChanged event is
            // raised, so m_Changes stays empty.
            m_Manager.SetCompleted(new[] { m_Manager.GetAchievement("a") }, true, notify: false);
            Assert.Empty(m_Changes);

            // Quit and Start on the same m_DataPath with a fresh Load mean that "a" can only come
            // back completed from what was written to disk before the quit.
            Player.Quit();
            Player.Start(m_DataPath);
            Load();

            Assert.True(m_Manager.AreAchievementsReady);
            Assert.Equal(new[] { "a" }, Completed);
            Assert.Equal(new[] { "b" }, m_Manager.InProgressAchievements.Select(a => a.Id));
        }

        [Fact]
        public void ConsoleCompletesAndResets()
        {
            Load();
            Run("achievements complete a | achievements complete b | achievements reset a");
            Assert.Equal(new[] { "b" }, Completed);

            Assert.Contains("Reset all achievements", Run("achievements reset all"));
            Assert.Empty(Completed);
            // The three piped commands give (a,true), (b,true), (a,false). "reset all" then adds
            // (a,false) and (b,false), so it reports every achievement, including "a", which was
            // already reset.
            Assert.Equal(new[] { ("a", true), ("b", true), ("a", false), ("a", false), ("b", false) }, m_Changes);
            Assert.Contains("Unknown achievementID: 'c'", Run("achievements complete c"));
            Assert.Contains("GenericPlatformManager", Run("achievements backend"));
        }

        [Fact]
        public void WithoutAPlatformManagerNothingIsStoredOrReported()
        {
            Load(withPlatform: false);

            Assert.False(m_Manager.AreAchievementsReady);
            // Without a platform manager SetCompleted returns false and raises nothing, even with
            // notify true.
            Assert.False(m_Manager.SetCompleted(m_Manager.GetAchievement("a"), true, notify: true));
            Assert.Empty(m_Changes);
        }

        [Fact]
        public void WithoutAListNothingIsListedAndResetAllRuns()
        {
            Load();
            // The list is removed after loading, so listing and reset all must cope with a missing
            // list rather than an empty one.
            Player.SetField(m_Manager, "m_Achievements", null);

            Assert.Contains("Reset all achievements", Run("achievements reset all"));
            Assert.Empty(Completed);
            Assert.Empty(m_Manager.InProgressAchievements);
        }

        [Fact]
        public void NullSlotInTheListIsPassedOver()
        {
            Load(first: null);

            Assert.Equal("b", m_Manager.GetAchievement("b").Id);
        }

        [Fact]
        public void FailedWriteIsReported()
        {
            Load();
            // A directory is created at the path the save file would take, so writing the file
            // fails and SaveAchievements must return false rather than throw.
            Directory.CreateDirectory(Path.Combine(m_DataPath, "Achievements.dat"));

            Assert.False(Services.Get<IPlatformManager>().SaveAchievements());
        }
    }
}
