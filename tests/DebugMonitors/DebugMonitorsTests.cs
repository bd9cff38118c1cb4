/*
 * Tests the debug monitors manager on a canvas with one TextMeshPro label per screen corner. The
 * Time monitor is registered on page 0 and the Log monitor on page 1. Tests drive the manager
 * through console commands with Run and through function keys with Tap. They then read the label
 * text and the canvas's active state, so they check what is displayed, not just internal flags.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Scaffold.Console;
using Scaffold.DebugMonitors;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Scaffold.Tests
{
    public class DebugMonitorsTests : PlayerTest
    {
        private readonly IDebugMonitorsManager m_Monitors;
        private readonly GameObject m_Canvas;
        /// <summary>
        /// Indexed by casting a Locations value, so (int)Locations.BottomRight picks the label for
        /// that corner. Index 0 is the corner the monitors use at first.
        /// </summary>
        private readonly TMP_Text[] m_Labels = new TMP_Text[4];

        /// <summary>
        /// The manager with its canvas and corner labels, the time monitor on page 0 and the log
        /// monitor on page 1, as the example's scene holds them.
        /// </summary>
        public DebugMonitorsTests()
        {
            Create("Console", typeof(CVarManager), typeof(ConsoleManager));
            m_Canvas = Create("Canvas", typeof(Canvas));
            for (int i = 0; i < m_Labels.Length; i++)
            {
                m_Labels[i] = Create("Label", typeof(TextMeshProUGUI)).GetComponent<TMP_Text>();
                m_Labels[i].transform.SetParent(m_Canvas.transform);
            }
            var manager = Create("Manager");
            manager.SetActive(false);
            var component = Add(manager, "Scaffold.DebugMonitors.DebugMonitorsManager");
            Player.SetField(component, "m_Canvas", m_Canvas.GetComponent<Canvas>());
            Player.SetField(component, "m_Labels", m_Labels);
            manager.SetActive(true);
            m_Monitors = (IDebugMonitorsManager)component;
            AddMonitor("Time", 0);
            AddMonitor("Log", 1);
            Frames(2);
        }

        private static GameObject AddMonitor(string name, int pageId)
        {
            var go = Create(name);
            go.SetActive(false);
            // The page id is set while the object is inactive, so the monitor registers on that
            // page when it is enabled.
            Player.SetField(Add(go, $"Scaffold.DebugMonitors.{name}DebugMonitor"), "m_PageId", pageId);
            go.SetActive(true);
            return go;
        }

        [Fact]
        public void MonitorCommandChangesWhatTheLabelsShow()
        {
            Run("monitor page time -1 | monitor show", 2);
            Assert.True(m_Canvas.activeSelf);
            Assert.Contains("Time", m_Labels[0].text);

            Run("monitor pos time br", 2);
            Assert.Contains("Time", m_Labels[(int)Locations.BottomRight].text);
            Assert.DoesNotContain("Time", m_Labels[0].text);

            // With every monitor off, a corner label must be exactly the empty string, not merely
            // lack "Time".
            Run("monitor off all", 2);
            Assert.True(m_Monitors.AllMonitorIds.All(id => !m_Monitors.IsMonitorEnabled(id)));
            Assert.Equal(string.Empty, m_Labels[(int)Locations.BottomRight].text);

            Run("monitor toggle all", 2);
            Assert.Contains("Time", m_Labels[(int)Locations.BottomRight].text);

            Run("monitor hide", 2);
            Assert.False(m_Canvas.activeSelf);
        }

        [Fact]
        public void FunctionKeysSwitchPagesAndTheSameKeyHides()
        {
            Log.Error("Logged");
            // F2 opens the page holding the Log monitor and F1 the page holding Time. Pressing the
            // key of the page already shown hides the monitors and deactivates the canvas.
            Tap(Key.F2);
            Assert.True(m_Monitors.IsVisible);
            Assert.Contains("Log", m_Labels[0].text);
            Assert.DoesNotContain("Time", m_Labels[0].text);

            Tap(Key.F1);
            Assert.Contains("Time", m_Labels[0].text);

            Tap(Key.F1);
            Assert.False(m_Monitors.IsVisible);
            Assert.False(m_Canvas.activeSelf);
        }

        [Fact]
        public void DuplicateIdIsRefusedWithoutRemovingTheOriginal()
        {
            // A second Time monitor has the same id and is refused. Destroying it must not
            // unregister the original, so "time" is still listed and its label still shows.
            var duplicate = AddMonitor("Time", 0);
            Object.Destroy(duplicate);
            Frames();

            Assert.Contains("time", m_Monitors.AllMonitorIds);
            Tap(Key.F1);
            Assert.Contains("Time", m_Labels[0].text);
        }

        [Fact]
        public void MemoryMonitorShowsGcReservedNoLessThanGcUsed()
        {
            AddMonitor("Memory", 0);
            Tap(Key.F1);
            long Bytes(string name)
            {
                // Reads a value such as "1.5Mb" after the given name. The unit's position in "KMG"
                // sets the power of 1024, so M gives 1 << 20 and 1.5 × 1048576 = 1572864 bytes. A
                // missing match leaves an empty group, which double.Parse rejects with an
                // exception.
                var match = Regex.Match(m_Labels[0].text, name + @": \D*([\d.]+)([KMG])b");
                return (long)(double.Parse(match.Groups[1].Value) * (1L << (10 * ("KMG".IndexOf(match.Groups[2].Value) + 1))));
            }

            // The label text is passed as the failure message, so a failed comparison shows both
            // values.
            Assert.True(Bytes("GC Reserved") >= Bytes("GC Used"), m_Labels[0].text);
        }

        [Fact]
        public void LogMonitorShowsAnErrorJustLogged()
        {
            // The log page is opened before logging, so the label must pick up an error logged
            // while it is already shown.
            Tap(Key.F2);
            Log.Error("Something broke");
            Frames();

            Assert.Contains("Something broke", m_Labels[0].text);
        }
    }
}
