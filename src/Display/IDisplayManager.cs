using System;
using System.Collections.Generic;

using UnityEngine;

namespace Scaffold.Display {
	public enum DisplayModes {
		FullScreen,
		FullScreenWindow,
		Windowed,
	}

	/// <summary>
	/// The locked values are frames per second; Unlocked uses -1 so it cannot be mistaken for a
	/// real frame rate.
	/// </summary>
	public enum FrameRateTargets {
		Unlocked = -1,

		Locked30 = 30,
		Locked60 = 60,
	}

	public interface IDisplayManager {
		/// <summary>
		/// Check the Supports flags before offering the matching options to the player.
		/// </summary>
		bool SupportsFullScreen { get; }
		bool SupportsWindowed { get; }

		bool SupportsFullScreenToggle { get; }

		bool SupportsTargetFps { get; }
		bool SupportsVsync { get; }

		/// <summary>
		/// Gives the smallest window size allowed, with an optional aspect ratio constraint.
		/// </summary>
		Vector2Int MinSize { get; }
		bool MaintainAspectRatio { get; }
		float AspectRatio { get; }

		DisplayModes DisplayMode { get; set; }
		bool IsFullScreen { get; set; }
		bool IsFullScreenExclusive { get; set; }
		int NumMonitors { get; }
		/// <summary>
		/// This value is also what GetAvailableResolutions takes as an argument.
		/// </summary>
		int MonitorId { get; }

		/// <summary>
		/// Gets or sets the resolution of the client area when going fullscreen.
        /// <para/>
        /// This value can have no effect on display modes other then "Full Screen", but should still be set anyway.
		/// </summary>
		Vector2Int FullScreenSize { get; set; }

		/// <summary>
		/// Gets or sets the resolution of the client area when going windowed.
		/// <para/>
        /// This value can have no effect on display modes other then "Windowed", but should still be set anyway.
		/// </summary>
		Vector2Int WindowedSize { get; set; }

		/// <summary>
		/// Gets the current resolution of the client area.
		/// </summary>
		Vector2Int CurrentSize { get; }

		bool Vsync { get; set; }
		FrameRateTargets TargetFps { get; set; }


		/// <summary>
		/// Gets the measured average FPS.
		/// </summary>
		float Fps { get; }

		/// <summary>
		/// Lists resolutions for the given monitor index, one entry per size.
		/// </summary>
		IEnumerable<Vector2Int> GetAvailableResolutions(int monitorId);


		void ResetToDefaults();


		/// <summary>
		/// Raised after display settings change.
		/// </summary>
		event Action Changed;
	}
}
