/*
 * Declares a registry of on-screen debug monitors, each keyed by id and owned by an object. The
 * monitor's title, visibility and text go through the delegates given at registration. Each
 * monitor's enabled state, page and screen corner can be read and changed later by id.
 */
using System.Collections.Generic;

namespace Scaffold.DebugMonitors {
    /// <summary>
    /// Screen corner where a monitor is drawn; TopLeft is the default used by RegisterMonitor.
    /// </summary>
    public enum Locations : int {
        TopLeft = 0,
        TopRight,
        BottomLeft,
        BottomRight,
    };

    public interface IDebugMonitorsManager {
        public delegate string GetTextDelegate(Config config);
        public delegate string GetTitleDelegate();
        public delegate void SetVisibleDelegate(bool isVisible);


        bool IsVisible { get; set; }
        IEnumerable<string> AllMonitorIds { get; }

        /// <summary>
        /// pageId, location and sortOrder are optional, and default to page 0, TopLeft and 0.
        /// </summary>
        void RegisterMonitor(object owner, string monitorId, GetTitleDelegate getTitleHandler,
            SetVisibleDelegate setVisibleHandler, GetTextDelegate getTextHandler, int pageId = 0, Locations location = Locations.TopLeft, int sortOrder = 0);

        void UnregisterMonitor(object owner, string monitorId);
        void UnregisterAllMonitors(object owner);


        void SetMonitorEnabled(string monitorId, bool isEnabled);
        bool IsMonitorEnabled(string monitorId);

        void SetMonitorPageId(string monitorId, int pageId);
        int GetMonitorPageId(string monitorId);

        void SetMonitorLocation(string monitorId, Locations location);
        Locations GetMonitorLocation(string monitorId);
    }
}
