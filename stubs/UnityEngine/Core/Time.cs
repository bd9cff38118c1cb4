// Stand-in for the Unity engine, not the engine: the frame clock, stepped by the player loop.
namespace UnityEngine
{
    public static class Time
    {
        private static float ms_TimeScale = 1f;

        /// <summary>
        /// The frame being run: 0 during the first frame.
        /// </summary>
        public static int frameCount { get; private set; }

        /// <summary>
        /// The frame at which input given now is first seen: the next frame to run.
        /// </summary>
        internal static int nextFrameCount => Player.FramesRun;

        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float unscaledTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float realtimeSinceStartup { get; private set; }

        public static float timeScale
        {
            get => ms_TimeScale;
            set => ms_TimeScale = Mathf.Max(0f, value);
        }

        internal static void Reset()
        {
            frameCount = 0;
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            ms_TimeScale = 1f;
        }

        internal static void Advance(float step)
        {
            frameCount = Player.FramesRun - 1;
            unscaledDeltaTime = step;
            deltaTime = step * ms_TimeScale;
            unscaledTime += step;
            realtimeSinceStartup += step;
            time += deltaTime;
        }
    }
}
