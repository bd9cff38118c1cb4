/*
 * Checks that SettingsManager writes the console variables named in its m_CVarIds to PlayerPrefs
 * and restores them when a later player starts. Globals builds the managers and lists "missing",
 * which has no variable, and "volume". It registers volume and an unlisted "other", both starting
 * at 1. Saving happens when the player quits and when it pauses, but not when it resumes.
 */
using Scaffold.Console;
using UnityEngine;
using Xunit;

namespace Scaffold.Tests
{
    public class SettingsTests : PlayerTest
    {
        private static IntCVar Globals()
        {
            var globals = Create("Globals", typeof(CVarManager), typeof(SettingsManager));
            Player.SetField(globals.GetComponent<SettingsManager>(), "m_CVarIds", new[] { "missing", "volume" });
            var volume = new IntCVar("volume", globals, "", 1);
            Services.Get<ICVarManager>().Register(volume);
            Services.Get<ICVarManager>().Register(new IntCVar("other", globals, "", 1));
            return volume;
        }

        [Fact]
        public void Setting_SavedOnQuit_LoadedAtStart()
        {
            var volume = Globals();
            Frames(3);
            Assert.Equal(1, volume.Value);
            Services.Get<ICVarManager>().SetValue("volume", "7");
            Services.Get<ICVarManager>().SetValue("other", "7");

            Player.Quit();
            // Restarting on the same data path keeps what was saved; "other" was never written
            // because it is not listed.
            Player.Start(m_DataPath);
            Assert.False(PlayerPrefs.HasKey("other"));
            volume = Globals();
            Frames(3);
            Assert.Equal(7, volume.Value);
            // The unlisted variable starts again at its default of 1.
            Assert.Equal("1", Services.Get<ICVarManager>().GetCVar("other").StringValue);
        }

        [Fact]
        public void Setting_SavedWhenPausedNotOnResume()
        {
            Globals();
            Frames(3);
            Services.Get<ICVarManager>().SetValue("volume", "5");
            // Pause(false) resumes the player and saves nothing; Pause(true) writes "volume".
            Player.Pause(false);
            Assert.False(PlayerPrefs.HasKey("volume"));
            Player.Pause(true);
            Assert.Equal("5", PlayerPrefs.GetString("volume"));
        }
    }
}
