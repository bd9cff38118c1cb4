/*
 * Declares a multi-voice sound-effect player. Play returns an int voice id, which Stop, IsPlaying
 * and TryGetVoiceDetails then take, and GetVoiceIds lists the voices of one effect.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scaffold.Audio {
	public interface ISfxManager {
		int NumVoices { get; }
		IEnumerable<int> AllVoiceIds { get; }

		int Play(SoundEffect effect, GameObject target = null, float delay = 0.0f, float fadeInDuration = 0.0f);
		bool Stop(int voiceId, float delay = 0.0f, float fadeOutDuration = 0.0f);
		bool IsPlaying(int voiceId);

		IEnumerable<int> GetVoiceIds(SoundEffect effect);

		bool TryGetVoiceDetails(int voiceId, out SoundEffect effect, out VoiceInfo info);
	}
}
