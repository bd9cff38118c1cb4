/*
 * Registers, at runtime startup, a Vector2 processor that keeps the input's direction but remaps
 * its magnitude from a response range onto 0 to 1, zeroing input outside the cutoffs.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace Scaffold.Input.Processors
{
    public static class ResponseRangeInputProcessor
    {
        [RuntimeInitializeOnLoadMethod]
        private static void Initialise()
        {
            InputSystem.RegisterProcessor<ResponseRangeVector2>();
        }
    }

    public class ResponseRangeVector2 : InputProcessor<Vector2>
    {
        public float LowerBound = 0.150f;
        public float UpperBound = 0.925f;
        public float LowerCutoff = 0.000f;
        public float UpperCutoff = 1.000f;

        public override Vector2 Process(Vector2 value, InputControl control)
        {
            float magnitude = value.magnitude;

            if (magnitude < LowerCutoff) { return Vector2.zero; }
            if (magnitude > UpperCutoff) { return Vector2.zero; }

            // With the defaults, magnitude 0.5 becomes (0.5 − 0.15) / 0.775 ≈ 0.45. Magnitudes
            // below 0.15 give 0, and those above 0.925 give 1.
            return Mathf.Clamp01(Mathf.InverseLerp(LowerBound, UpperBound, magnitude)) * value.normalized;
        }
    }
}
