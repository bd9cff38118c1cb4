using UnityEngine;

namespace Scaffold.DebugMonitors
{
    /// <summary>
    /// A base for implementing debug monitors.
    /// </summary>
    public abstract class BaseDebugMonitor : LifecycleBehaviour
    {
        /// <summary>
        /// Only the initial page, location and sort order come from these fields. They are passed
        /// once at registration, so later changes made through the manager are not written back
        /// here.
        /// </summary>
        [SerializeField]
        int m_PageId;

        [SerializeField]
        Locations m_Location;

        [SerializeField]
        int m_SortOrder;

        /// <summary>
        /// The title of the debug monitor.
        /// </summary>
        public abstract string Title { get; }

        /// <summary>
        /// The unique identifier of the debug monitor.
        /// </summary>
        public abstract string Id { get; }

        /// <summary>
        /// The page that the debug monitor is on.
        /// </summary>
        public int PageId => m_PageId;

        /// <summary>
        /// The location of the debug monitor.
        /// </summary>
        public Locations Location => m_Location;

        /// <summary>
        /// The sort order of the debug monitor.
        /// </summary>
        public int SortOrder => m_SortOrder;

        /// <summary>
        /// Gets the text of the debug monitor.
        /// </summary>
        /// <param name="config">The rendering configuration.</param>
        /// <returns>The body of the debug widget.</returns>
        protected abstract string GetLabel(Config config);

        /// <inheritdoc/>
        protected override void OnActivated()
        {
            // The base activation runs before registering, so the monitor joins the manager only
            // after its own setup is done.
            base.OnActivated();

            // Register the debug monitor with the debug monitors manager.
            Services.Get<IDebugMonitorsManager>()?.RegisterMonitor(
                this,
                Id,
                getTitleHandler: () => Title,
                setVisibleHandler: SetIsVisible,
                getTextHandler: GetLabel,
                PageId,
                Location,
                SortOrder);
        }

        /// <inheritdoc/>
        protected override void OnDeactivated()
        {
            // The null-conditional call lets monitors activate or deactivate when no manager is
            // registered, for example during teardown. In that case the monitor is simply never
            // shown.
            base.OnDeactivated();

            // Unregister the debug monitor with the debug monitors manager.
            Services.Get<IDebugMonitorsManager>()?.UnregisterMonitor(this, Id);
        }

        /// <summary>
        /// Handles the monitor visibility being changed by the manager.
        /// </summary>
        protected virtual void SetIsVisible(bool isVisible) { }
    }
}
