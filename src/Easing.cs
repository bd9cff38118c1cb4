/*
 * Turns a normalised time into eased progress for the curve an Easings value selects. Every
 * formula is one arm of the switch in Interpolate. The polynomial arms go through Pow, and the
 * three bounce curves reuse OutBounce: mirrored for In, and split into two half-size copies for
 * InOut. No state is kept between calls.
 */
using System;

namespace Scaffold
{
    /// <summary>
    /// The standard easing curves (as on easings.net), each mapping 0 to 0 and 1 to 1.
    /// </summary>
    public static class Easing
    {
        /// <summary>
        /// Applies the easing curve to the normalised time t.
        /// </summary>
        /// <param name="easing">The curve.</param>
        /// <param name="t">Time, normally from 0 to 1; it is not clamped.</param>
        /// <returns>The eased value; Back and Elastic overshoot the 0 to 1 range.</returns>
        public static float Interpolate(Easings easing, float t)
        {
            // These constants are shared by several arms: c1 sets the Back overshoot, c2 scales it
            // for InOutBack, and c3 = c1 + 1 keeps InBack and OutBack on their end points (InBack
            // at t = 1 gives 2.70158 - 1.70158 = 1). c4 and c5 set the sine period for the
            // one-sided and two-sided Elastic curves.
            const float c1 = 1.70158f;
            const float c2 = c1 * 1.525f;
            const float c3 = c1 + 1f;
            const float c4 = 2f * MathF.PI / 3f;
            const float c5 = 2f * MathF.PI / 4.5f;

            // Each InOut arm runs the In curve at double speed and half height below t = 0.5 and a
            // mirrored copy above it, so the halves meet at 0.5: InOutQuadratic gives 0.125 at t =
            // 0.25 and 1 - 0.5²/2 = 0.875 at t = 0.75. Exponential and Elastic test t == 0 and t
            // == 1 first because their formulas alone miss the end points, for example 2^(0 - 10)
            // ≈ 0.00098 instead of 0.
            return easing switch
            {
                Easings.InQuadratic => t * t,
                Easings.OutQuadratic => 1f - Pow(1f - t, 2),
                Easings.InOutQuadratic => t < 0.5f ? 2f * t * t : 1f - Pow(-2f * t + 2f, 2) / 2f,

                Easings.InCubic => t * t * t,
                Easings.OutCubic => 1f - Pow(1f - t, 3),
                Easings.InOutCubic => t < 0.5f ? 4f * t * t * t : 1f - Pow(-2f * t + 2f, 3) / 2f,

                Easings.InQuartic => Pow(t, 4),
                Easings.OutQuartic => 1f - Pow(1f - t, 4),
                Easings.InOutQuartic => t < 0.5f ? 8f * Pow(t, 4) : 1f - Pow(-2f * t + 2f, 4) / 2f,

                Easings.InQuintic => Pow(t, 5),
                Easings.OutQuintic => 1f - Pow(1f - t, 5),
                Easings.InOutQuintic => t < 0.5f ? 16f * Pow(t, 5) : 1f - Pow(-2f * t + 2f, 5) / 2f,

                Easings.InSine => 1f - MathF.Cos(t * MathF.PI / 2f),
                Easings.OutSine => MathF.Sin(t * MathF.PI / 2f),
                Easings.InOutSine => -(MathF.Cos(MathF.PI * t) - 1f) / 2f,

                Easings.InExponential => t == 0f ? 0f : MathF.Pow(2f, 10f * t - 10f),
                Easings.OutExponential => t == 1f ? 1f : 1f - MathF.Pow(2f, -10f * t),
                Easings.InOutExponential => t == 0f ? 0f : t == 1f ? 1f
                    : t < 0.5f ? MathF.Pow(2f, 20f * t - 10f) / 2f : (2f - MathF.Pow(2f, -20f * t + 10f)) / 2f,

                Easings.InCircular => 1f - MathF.Sqrt(1f - t * t),
                Easings.OutCircular => MathF.Sqrt(1f - Pow(t - 1f, 2)),
                Easings.InOutCircular => t < 0.5f
                    ? (1f - MathF.Sqrt(1f - Pow(2f * t, 2))) / 2f
                    : (MathF.Sqrt(1f - Pow(-2f * t + 2f, 2)) + 1f) / 2f,

                Easings.InElastic => t == 0f ? 0f : t == 1f ? 1f
                    : -MathF.Pow(2f, 10f * t - 10f) * MathF.Sin((10f * t - 10.75f) * c4),
                Easings.OutElastic => t == 0f ? 0f : t == 1f ? 1f
                    : MathF.Pow(2f, -10f * t) * MathF.Sin((10f * t - 0.75f) * c4) + 1f,
                Easings.InOutElastic => t == 0f ? 0f : t == 1f ? 1f
                    : t < 0.5f ? -(MathF.Pow(2f, 20f * t - 10f) * MathF.Sin((20f * t - 11.125f) * c5)) / 2f
                    : MathF.Pow(2f, -20f * t + 10f) * MathF.Sin((20f * t - 11.125f) * c5) / 2f + 1f,

                Easings.InBack => c3 * t * t * t - c1 * t * t,
                Easings.OutBack => 1f + c3 * Pow(t - 1f, 3) + c1 * Pow(t - 1f, 2),
                Easings.InOutBack => t < 0.5f
                    ? Pow(2f * t, 2) * ((c2 + 1f) * 2f * t - c2) / 2f
                    : (Pow(2f * t - 2f, 2) * ((c2 + 1f) * (t * 2f - 2f) + c2) + 2f) / 2f,

                Easings.InBounce => 1f - OutBounce(1f - t),
                Easings.OutBounce => OutBounce(t),
                Easings.InOutBounce => t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f,

                // Linear, and any value not listed.
                _ => t,
            };
        }

        /// <summary>
        /// The power is applied through MathF.Pow; a negative base with a whole exponent keeps its
        /// sign, which OutBack relies on: at t = 0 it gives 1 + 2.70158·(-1) + 1.70158·1 = 0.
        /// </summary>
        private static float Pow(float x, int power) => MathF.Pow(x, power);

        private static float OutBounce(float t)
        {
            const float n1 = 7.5625f;
            const float d1 = 2.75f;

            // The curve is four parabolas with n1 = d1², so the first reaches exactly 1 at t =
            // 1/d1 ≈ 0.364. Each later parabola is centred in its interval and lifted so it
            // touches 1 at both ends, making a smaller bounce. At t = 1: 1 - 2.625/2.75 ≈ 0.04545,
            // and 7.5625·0.002066 + 0.984375 = 1.
            if (t < 1f / d1)
            {
                return n1 * t * t;
            }

            if (t < 2f / d1)
            {
                t -= 1.5f / d1;
                return n1 * t * t + 0.75f;
            }

            if (t < 2.5f / d1)
            {
                t -= 2.25f / d1;
                return n1 * t * t + 0.9375f;
            }

            t -= 2.625f / d1;
            return n1 * t * t + 0.984375f;
        }
    }
}
