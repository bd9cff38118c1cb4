/*
 * Declares a haptics service that plays effects and reports through events when each effect starts
 * and ends, and when everything stops. Enabled state and intensity can be set either by property
 * or by the matching method.
 */
namespace Scaffold.Haptics {
	public interface IHapticsManager {
		public delegate void EffectStartedDelegate(HapticsEffect effect);
		public delegate void EffectEndedDelegate(HapticsEffect effect);

		public delegate void StoppedDelegate();


		event EffectStartedDelegate EffectStarted;
		event EffectEndedDelegate EffectEnded;
        
        event StoppedDelegate Stopped;


		bool IsSupported { get; }
		
		bool IsEnabled { get; set; }
		float Intensity { get; set; }

		void SetEnabled(bool isEnabled);
		void SetIntensity(float intensity);

		bool Play(HapticsEffect effect);
		void StopAll();
	}
}
