/*
 * Declares a registry of virtual audio listeners. Register and Unregister change the set, and the
 * indexed getters read each listener's position and rotation, beside properties for the current
 * one.
 */
using UnityEngine;

namespace Scaffold.Audio {
	public interface IAudioListenerManager {
        int NumCurrent { get; }
		VirtualAudioListener Current { get; }

		Vector3 ListenerPosition { get; }
		Quaternion ListenerRotation { get; }

		VirtualAudioListener GetCurrent(int index);

		Vector3 GetListenerPosition(int index);
		Quaternion GetListenerRotation(int index);

		void Register(VirtualAudioListener listener);
		void Unregister(VirtualAudioListener listener);
	}
}
