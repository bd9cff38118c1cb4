/*
 * Declares a music player that holds a Current and a Next track, with IsSwitching among its state
 * flags. Playing, Stopping and Stopped describe the player as a whole, while the Track events mark
 * moments for single tracks. TrackChanging passes the outgoing and incoming tracks together.
 */
using System.Collections.Generic;

namespace Scaffold.Audio {
	public interface IMusicManager {
		public delegate void PlayingDelegate(MusicTrack track);
		public delegate void StoppingDelegate(MusicTrack track);
		public delegate void StoppedDelegate(MusicTrack track);

		public delegate void TrackStartedDelegate(MusicTrack track);
		public delegate void TrackStoppedDelegate(MusicTrack track);

		public delegate void TrackChangingDelegate(MusicTrack oldTrack, MusicTrack newTrack);
		public delegate void TrackEndedDelegate(MusicTrack track);


		event PlayingDelegate Playing;
		event StoppingDelegate Stopping;
		event StoppedDelegate Stopped;

		event TrackStartedDelegate TrackStarted;
		event TrackStoppedDelegate TrackStopped;

		event TrackChangingDelegate TrackChanging;
		event TrackEndedDelegate TrackEnded;


		bool IsPlaying { get; }
		bool IsStopping { get; }
		bool IsSwitching { get; }
		bool IsStopped { get; }

		MusicTrack Current { get; }
		MusicTrack Next { get; }

		IEnumerable<int> AllVoiceIds { get; }

		bool Play(MusicTrack track, float? fadeOut = null);
		bool Stop(float? fadeOut = null);

		/// <summary>
		/// Unlike the ambient manager, details here are looked up by a voice id, one of those
		/// listed in AllVoiceIds.
		/// </summary>
		bool TryGetVoiceDetails(int voiceId, out MusicTrack track, out VoiceInfo info);
	}
}
