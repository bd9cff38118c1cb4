/*
 * Declares a single-slot ambient player: Play takes an effect, and Stop takes an optional fade-out
 * duration that defaults to zero.
 */
using System.Collections.Generic;

namespace Scaffold.Audio {
	public interface IAmbientSfxManager {
		bool IsPlaying { get; }
		SoundEffect Current { get; }

		int NumVoices { get; }
		IEnumerable<int> AllVoiceIds { get; }

		bool Play(SoundEffect effect);
		bool Stop(float fadeOutDuration = 0.0f);

		bool TryGetVoiceDetails(out SoundEffect effect, out VoiceInfo info);
	}
}
