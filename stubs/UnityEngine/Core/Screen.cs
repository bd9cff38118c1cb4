// Stand-in for the Unity engine, not the engine: Screen, QualitySettings and Display for one
// 1920x1080 monitor (nothing is drawn; the window is the size last set).
using System.Linq;

namespace UnityEngine
{
    public enum FullScreenMode
    {
        ExclusiveFullScreen,
        FullScreenWindow,
        MaximizedWindow,
        Windowed,
    }

    public struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }
    }

    public static class Screen
    {
        private static readonly (int Width, int Height)[] ms_Sizes = { (1280, 720), (1600, 900), (1920, 1080) };

        public static int width { get; private set; }

        public static int height { get; private set; }

        public static FullScreenMode fullScreenMode { get; set; }

        /// <summary>
        /// The monitor's own resolution.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };

        /// <summary>
        /// The monitor's modes, one a size.
        /// </summary>
        public static Resolution[] resolutions => ms_Sizes.Select(s => new Resolution { width = s.Width, height = s.Height }).ToArray();

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreenMode = fullscreenMode;
        }

        /// <summary>
        /// A new run's display: a full-screen window at the monitor's size, vsync on, no frame rate target.
        /// </summary>
        internal static void Reset()
        {
            SetResolution(1920, 1080, FullScreenMode.FullScreenWindow);
            QualitySettings.vSyncCount = 1;
            Application.targetFrameRate = -1;
        }
    }

    public static class QualitySettings
    {
        /// <summary>
        /// Vertical blanks to wait per frame; 0 turns vsync off.
        /// </summary>
        public static int vSyncCount { get; set; } = 1;
    }

    public sealed class Display
    {
        /// <summary>
        /// The connected monitors: one.
        /// </summary>
        public static Display[] displays = { new Display() };
    }
}
