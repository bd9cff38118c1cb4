/*
 * Keeps a table of debug monitors keyed by id, decides which ones are shown, and writes their text
 * into one label per screen location. Registration calls and console commands only change that
 * table or the visibility flag, and they set m_IsDirty. Each LateUpdate reads the page keys and
 * then calls Sync. Sync rebuilds and sorts the visible set only when the state is dirty, but it
 * regenerates every label's text on every frame while visible. The manager registers itself as the
 * IDebugMonitorsManager service on awake and registers the monitor console command on start.
 */
using System.Collections.Generic;
using System.Text;
using Scaffold.Console;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Scaffold.DebugMonitors
{
    [AddComponentMenu("Scaffold/Debug Monitors/Debug Monitors Manager")]
    internal sealed class DebugMonitorsManager : LifecycleBehaviour, IDebugMonitorsManager
    {
        /// <summary>
        /// One registration record. Owner is compared by reference in the unregister methods, so
        /// only the object that registered a monitor can remove it.
        /// </summary>
        private class Monitor
        {
            public object Owner { get; set; }

            /// <summary>
            /// New registrations start enabled. A disabled monitor stays in the table but is left
            /// out of the visible set and so never reaches a label.
            /// </summary>
            public bool Enabled { get; set; }

            public string Id { get; set; }

            public IDebugMonitorsManager.GetTitleDelegate GetTitleHandler { get; set; }

            public IDebugMonitorsManager.SetVisibleDelegate SetVisibleHandler { get; set; }

            public IDebugMonitorsManager.GetTextDelegate GetTextHandler { get; set; }

            public int PageId { get; set; }

            public Locations Location { get; set; }

            /// <summary>
            /// Within one location, a lower SortOrder comes first; ties are broken by ordinal Id
            /// order.
            /// </summary>
            public int SortOrder { get; set; }
        }

        /// <summary>
        /// Current page. -1 is not the index of any page key, so the first key press always selects
        /// a page and shows it rather than toggling.
        /// </summary>
        [SerializeField]
        int m_PageId = -1;

        [SerializeField]
        bool m_IsVisible;

        /// <summary>
        /// The index of a key in this array is the page id it selects: F1 selects page 0 and F8
        /// selects page 7.
        /// </summary>
        [SerializeField]
        Key[] m_PageKeys =
        {
            Key.F1,
            Key.F2,
            Key.F3,
            Key.F4,
            Key.F5,
            Key.F6,
            Key.F7,
            Key.F8,
        };

        readonly Dictionary<string, Monitor> m_Monitors = new();

        readonly StringBuilder m_Output = new();

        /// <summary>
        /// Starts true so that the first Sync pushes the initial visibility to the canvas and to
        /// every registered monitor's visibility handler.
        /// </summary>
        bool m_IsDirty = true;

        /// <summary>
        /// Holds the enabled monitors of the current page while visible, and is empty while hidden.
        /// It is rebuilt only when the state is dirty.
        /// </summary>
        readonly List<Monitor> m_SortedMonitors = new();

        [SerializeField]
        Canvas m_Canvas;

        /// <summary>
        /// Label i shows the monitors whose Location, cast to int, equals i, so the array order has
        /// to follow the Locations enum order.
        /// </summary>
        [SerializeField]
        TMP_Text[] m_Labels;

        ServiceRef<IConsoleManager> m_ConsoleManager;


        /// <inheritdoc/>
        protected override void OnAwake()
        {
            base.OnAwake();

            // Registering in OnAwake lets monitors that activate afterwards find the manager.
            // BaseDebugMonitor skips its registration when the service lookup returns null.
            Services.Register<IDebugMonitorsManager>(this);
        }

        /// <inheritdoc/>
        protected override void OnStart()
        {
            base.OnStart();

            m_ConsoleManager.Ref?.RegisterCommand(this,
                    MonitorCommand.CommandId,
                    MonitorCommand.Execute,
                    MonitorCommand.HelpDescription,
                    MonitorCommand.HelpUsage);
        }

        /// <inheritdoc/>
        protected override void OnDestroyed()
        {
            base.OnDestroyed();

            // Removes every console command this object registered, then withdraws the service.
            m_ConsoleManager.WeakRef?.UnregisterAllCommands(this);

            Services.Unregister<IDebugMonitorsManager>(this);
        }

        void LateUpdate()
        {
            // Check for key presses.
            if (Keyboard.current is { } keyboard)
            {
                for (var i = 0; i < m_PageKeys.Length; i++)
                {
                    var key = m_PageKeys[i];
                    if (keyboard[key].wasPressedThisFrame)
                    {
                        // Example: with page 2 showing, pressing F3 hides the monitors and
                        // pressing it again shows them. Pressing F1 instead switches to page 0 and
                        // shows it.
                        if (m_PageId == i)
                        {
                            // Toggle the visibility.
                            IsVisible = !IsVisible;
                        }
                        else
                        {
                            // Move to the page.
                            m_PageId = i;
                            // Changing m_PageId alone does not set m_IsDirty. Assigning IsVisible
                            // does, so Sync rebuilds the visible set for the new page.
                            IsVisible = true;
                        }
                    }
                }
            }

            // Sync the visible monitors.
            Sync();
        }

        /// <summary>
        /// The setter marks the state dirty, so the canvas and the visible set follow on the next
        /// LateUpdate.
        /// </summary>
        public bool IsVisible
        {
            get => m_IsVisible;
            set
            {
                m_IsVisible = value;
                m_IsDirty = true;
            }
        }
        /// <summary>
        /// Exposes the dictionary's key collection directly, in the dictionary's own order.
        /// </summary>
        public IEnumerable<string> AllMonitorIds => m_Monitors.Keys;

        public void RegisterMonitor(object owner,
                string monitorId,
                IDebugMonitorsManager.GetTitleDelegate getTitleHandler,
                IDebugMonitorsManager.SetVisibleDelegate setVisibleHandler,
                IDebugMonitorsManager.GetTextDelegate getTextHandler,
                int pageId,
                Locations location,
                int sortOrder)
        {
            // Each failed check logs an error and leaves the table unchanged.
            if (owner == null)
            {
                Log.Error("Registering debug monitor without an owner", this);
                return;
            }

            if (getTextHandler == null)
            {
                Log.Error("Registering null debug monitor", this);
                return;
            }

            // The first registration of an id wins; a later one with the same id is logged and
            // dropped.
            if (m_Monitors.ContainsKey(monitorId))
            {
                Log.Error("Debug monitor already registered: " + monitorId, this);
                return;
            }

            var monitor = new Monitor
            {
                Owner = owner,
                Enabled = true,
                Id = monitorId,
                GetTitleHandler = getTitleHandler,
                SetVisibleHandler = setVisibleHandler,
                GetTextHandler = getTextHandler,
                PageId = pageId,
                Location = location,
                SortOrder = sortOrder
            };

            m_Monitors.Add(monitorId, monitor);
            m_IsDirty = true;
        }

        public void UnregisterMonitor(object owner, string monitorId)
        {
            if (owner == null)
            {
                Log.Error("Unregistering monitor without an owner: '" + monitorId + "'", this);
                return;
            }

            if (string.IsNullOrEmpty(monitorId))
            {
                Log.Error("Invalid monitor id: '" + monitorId + "'", this);
                return;
            }

            // Only the owner's own monitor is removed; a failed removal is logged but the state is
            // still marked dirty.
            if (GetMonitor(monitorId)?.Owner != owner || !m_Monitors.Remove(monitorId))
            {
                // An unknown id gives a null owner, which differs from any non-null owner, so it
                // is reported here as well.
                Log.Error("Monitor not registered: '" + monitorId + "'", this);
            }

            m_IsDirty = true;
        }

        public void UnregisterAllMonitors(object owner)
        {
            m_Monitors.RemoveAll(m => m.Value.Owner == owner);
            m_IsDirty = true;
        }

        public void SetMonitorEnabled(string monitorId, bool isEnabled)
        {
            // Unknown ids are ignored without logging, and the state is marked dirty only when a
            // monitor was found.
            if (GetMonitor(monitorId) is { } monitor)
            {
                monitor.Enabled = isEnabled;
                m_IsDirty = true;
            }
        }

        public bool IsMonitorEnabled(string monitorId)
        {
            // Unknown ids report disabled, page -1 and TopLeft in these getters.
            return GetMonitor(monitorId)?.Enabled ?? false;
        }

        public void SetMonitorPageId(string monitorId, int pageId)
        {
            if (GetMonitor(monitorId) is { } monitor)
            {
                monitor.PageId = pageId;
                m_IsDirty = true;
            }
        }

        public int GetMonitorPageId(string monitorId)
        {
            return GetMonitor(monitorId)?.PageId ?? -1;
        }

        public void SetMonitorLocation(string monitorId, Locations location)
        {
            if (GetMonitor(monitorId) is { } monitor)
            {
                monitor.Location = location;
                m_IsDirty = true;
            }
        }

        public Locations GetMonitorLocation(string monitorId)
        {
            return GetMonitor(monitorId)?.Location ?? Locations.TopLeft;
        }

        Monitor GetMonitor(string monitorId)
        {
            // TryGetValue leaves monitor null when the id is absent. A null id throws
            // ArgumentNullException from the dictionary.
            m_Monitors.TryGetValue(monitorId, out var monitor);
            return monitor;
        }

        string GetLabel(int pageId, Locations location)
        {
            m_Output.Clear();

            // The config carries the manager's current page together with the location of the
            // label being built.
            var config = new Config(m_PageId, location);
            foreach (var monitor in m_SortedMonitors)
            {
                // Text delegates run only for monitors at this label's location, so each visible
                // monitor's text is built once per frame.
                if (monitor == null || !monitor.Enabled || monitor.PageId != pageId || monitor.Location != location)
                {
                    continue;
                }

                // A missing title handler falls back to the monitor id.
                var title = monitor.GetTitleHandler?.Invoke() ?? monitor.Id;
                var text = monitor.GetTextHandler?.Invoke(config);
                // A monitor that returns null or blank text gets no section at all, not even its
                // title.
                if (string.IsNullOrWhiteSpace(text))
                {
                    continue;
                }

                // A blank line separates sections, but only after the first one has been written.
                if (m_Output.Length > 0)
                {
                    m_Output.AppendLine();
                }

                m_Output.AppendLine("<color=orange><b>" + title + "</b></color>");
                m_Output.AppendLine(text);
            }

            return m_Output.TrimEnd().ToString();
        }

        void Sync()
        {
            // While clean, the sorted set and the visibility handlers are left as they are, and
            // only the label text below is refreshed.
            if (m_IsDirty)
            {
                m_SortedMonitors.Clear();
                foreach (var kv in m_Monitors)
                {
                    var monitor = kv.Value;
                    if (monitor == null)
                    {
                        continue;
                    }

                    if (m_IsVisible && monitor.Enabled && monitor.PageId == m_PageId)
                    {
                        m_SortedMonitors.Add(monitor);
                        // Every monitor's visibility handler is called on every rebuild, even when
                        // its visibility has not changed.
                        monitor.SetVisibleHandler?.Invoke(true);
                    }
                    else
                    {
                        monitor.SetVisibleHandler?.Invoke(false);
                    }
                }

                // Sort in order.
                m_SortedMonitors.Sort((x, y) =>
                {
                    // The sort orders by Location enum value first, then SortOrder, then ordinal
                    // Id, which gives a stable order for equal sort orders.
                    if (x.Location != y.Location)
                    {
                        return x.Location.CompareTo(y.Location);
                    }
                    if (x.SortOrder != y.SortOrder)
                    {
                        return x.SortOrder.CompareTo(y.SortOrder);
                    }
                    return string.Compare(x.Id, y.Id, System.StringComparison.Ordinal);
                });

                // The canvas object is switched to match m_IsVisible, so hiding the monitors turns
                // off the whole overlay.
                m_Canvas.Ref()?.gameObject.SetActive(m_IsVisible);

                m_IsDirty = false;
            }

            // Sync the labels.
            if (m_IsVisible)
            {
                for (var i = 0; i < m_Labels.Length; i++)
                {
                    var label = m_Labels[i];
                    var location = (Locations)i;
                    // Text is regenerated every frame while visible, so monitor values stay live.
                    label.Ref()?.SetText(GetLabel(m_PageId, location));
                }
            }
        }
    }
}
