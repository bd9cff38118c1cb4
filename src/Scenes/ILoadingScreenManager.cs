/*
 * Declares a read-only view of a loading screen with four states, each with a matching event, plus
 * alpha, progress and a status label.
 */
using System;

namespace Scaffold.Scenes {
	public interface ILoadingScreenManager {
		public enum States {
			Hidden,
			Showing,
			Shown,
			Hiding,
		}


		event Action Showing;
		event Action Shown;
		event Action Hiding;
		event Action Hidden;
		event Action Changed;

		bool IsVisible { get; }
		States State { get; }
		float Alpha { get; }

		float Progress { get; }
		string StatusLabel { get; }
	}
}
