/*
 * Declares a level control whose volume and fade can each be set as a linear value or in decibels;
 * SetFade also takes an optional duration.
 */
namespace Scaffold.Audio {
	public interface IMixer {
		float Volume {
			get;
			set;
		}

		float VolumeDb {
			get;
			set;
		}

		float Fade {
			get;
			set;
		}

		float FadeDb {
			get;
			set;
		}

		void SetVolume(float value);
		void SetFade(float value, float? duration = null);
	}
}
