/*
 * Lists kinds of easing curve with explicit values. After Linear at 0, each family takes three
 * consecutive numbers in In, Out, InOut order, so Cubic covers 4 to 6.
 */
using System;

namespace Scaffold {
	[Serializable]
	public enum Easings : int {
		Linear = 0,

		InQuadratic = 1,
		OutQuadratic = 2,
		InOutQuadratic = 3,

		InCubic = 4,
		OutCubic = 5,
		InOutCubic = 6,

		InQuartic = 7,
		OutQuartic = 8,
		InOutQuartic = 9,

		InQuintic = 10,
		OutQuintic = 11,
		InOutQuintic = 12,

		InSine = 13,
		OutSine = 14,
		InOutSine = 15,

		InExponential = 16,
		OutExponential = 17,
		InOutExponential = 18,

		InCircular = 19,
		OutCircular = 20,
		InOutCircular = 21,

		InElastic = 22,
		OutElastic = 23,
		InOutElastic = 24,

		InBack = 25,
		OutBack = 26,
		InOutBack = 27,

		InBounce = 28,
		OutBounce = 29,
		InOutBounce = 30,
	}
}
