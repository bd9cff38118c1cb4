using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scaffold.Display
{
    /// <summary>
    /// The display settings over the engine's Screen, QualitySettings and target frame rate, with
    /// the frame rate measured from the frame times.
    /// </summary>
    [AddComponentMenu("Scaffold/Display/Display Manager")]
    internal sealed class DisplayManager : MonoBehaviour, IDisplayManager
    {
        [SerializeField]
        private Vector2Int m_MinSize = new Vector2Int(1280, 720);

        [SerializeField]
        private bool m_MaintainAspectRatio;

        [SerializeField]
        private float m_AspectRatio = 16f / 9f;

        [SerializeField, Min(0.1f), Tooltip("Seconds of frames averaged for each Fps figure.")]
        private float m_FpsInterval = 0.5f;

        private Vector2Int m_FullScreenSize;
        private Vector2Int m_WindowedSize;
        private int m_Frames;
        private float m_FramesTime;


        //////////////////////////////////////////////////
        // Properties //
        //////////////////////////////////////////////////

        /// <summary>
        /// Mobile players run full screen only, with vsync set by the device.
        /// </summary>
        private static bool IsDesktop => Application.platform is not (RuntimePlatform.IPhonePlayer or RuntimePlatform.Android);

        /// <inheritdoc />
        public bool SupportsFullScreen => true;

        /// <inheritdoc />
        public bool SupportsWindowed => IsDesktop;

        /// <inheritdoc />
        public bool SupportsFullScreenToggle => IsDesktop;

        /// <inheritdoc />
        public bool SupportsTargetFps => true;

        /// <inheritdoc />
        public bool SupportsVsync => IsDesktop;

        /// <inheritdoc />
        public Vector2Int MinSize => m_MinSize;

        /// <inheritdoc />
        public bool MaintainAspectRatio => m_MaintainAspectRatio;

        /// <inheritdoc />
        public float AspectRatio => m_AspectRatio;

        /// <inheritdoc />
        public DisplayModes DisplayMode
        {
            get => Screen.fullScreenMode switch
            {
                FullScreenMode.ExclusiveFullScreen => DisplayModes.FullScreen,
                FullScreenMode.FullScreenWindow => DisplayModes.FullScreenWindow,
                _ => DisplayModes.Windowed
            };
            set => Apply(value);
        }

        /// <summary>
        /// Going full screen opens a full-screen window.
        /// </summary>
        public bool IsFullScreen
        {
            get => DisplayMode != DisplayModes.Windowed;
            set => Apply(value == IsFullScreen ? DisplayMode : value ? DisplayModes.FullScreenWindow : DisplayModes.Windowed);
        }

        /// <summary>
        /// Switches between the two full-screen modes; a window stays a window.
        /// </summary>
        public bool IsFullScreenExclusive
        {
            get => DisplayMode == DisplayModes.FullScreen;
            set => Apply(!IsFullScreen ? DisplayModes.Windowed : value ? DisplayModes.FullScreen : DisplayModes.FullScreenWindow);
        }

        /// <inheritdoc />
        public int NumMonitors => UnityEngine.Display.displays.Length;

        /// <summary>
        /// The window opens on the main display, and nothing here moves it.
        /// </summary>
        public int MonitorId => 0;

        /// <inheritdoc />
        public Vector2Int FullScreenSize
        {
            get => m_FullScreenSize;
            set
            {
                m_FullScreenSize = value;
                Apply(DisplayMode);
            }
        }

        /// <inheritdoc />
        public Vector2Int WindowedSize
        {
            get => m_WindowedSize;
            set
            {
                m_WindowedSize = value;
                Apply(DisplayMode);
            }
        }

        /// <inheritdoc />
        public Vector2Int CurrentSize => new Vector2Int(Screen.width, Screen.height);

        /// <inheritdoc />
        public bool Vsync
        {
            get => QualitySettings.vSyncCount > 0;
            set
            {
                QualitySettings.vSyncCount = value ? 1 : 0;
                Changed?.Invoke();
            }
        }

        /// <inheritdoc />
        public FrameRateTargets TargetFps
        {
            get => (FrameRateTargets)Application.targetFrameRate;
            set
            {
                Application.targetFrameRate = (int)value;
                Changed?.Invoke();
            }
        }

        /// <summary>
        /// Frames per second over the last interval of unscaled time; 0 until the first interval ends.
        /// </summary>
        public float Fps { get; private set; }


        //////////////////////////////////////////////////
        // Events //
        //////////////////////////////////////////////////

        /// <inheritdoc />
        public event Action Changed;


        //////////////////////////////////////////////////
        // Methods //
        //////////////////////////////////////////////////

        /// <summary>
        /// The monitor's sizes, one entry per size; none for another monitor.
        /// </summary>
        public IEnumerable<Vector2Int> GetAvailableResolutions(int monitorId)
        {
            return monitorId == MonitorId ? Screen.resolutions.Select(r => new Vector2Int(r.width, r.height)).Distinct() : Enumerable.Empty<Vector2Int>();
        }

        /// <summary>
        /// A full-screen window at the monitor's size, the smallest window, vsync on, no frame rate target.
        /// </summary>
        public void ResetToDefaults()
        {
            m_WindowedSize = m_MinSize;
            QualitySettings.vSyncCount = 1;
            Application.targetFrameRate = (int)FrameRateTargets.Unlocked;
            m_FullScreenSize = NativeSize;
            Apply(DisplayModes.FullScreenWindow);
        }

        private static Vector2Int NativeSize => new Vector2Int(Screen.currentResolution.width, Screen.currentResolution.height);

        /// <summary>
        /// Sets the mode with the size memorised for it.
        /// </summary>
        private void Apply(DisplayModes mode)
        {
            var size = mode == DisplayModes.Windowed ? m_WindowedSize : m_FullScreenSize;
            Screen.SetResolution(size.x, size.y, mode switch
            {
                DisplayModes.FullScreen => FullScreenMode.ExclusiveFullScreen,
                DisplayModes.FullScreenWindow => FullScreenMode.FullScreenWindow,
                _ => FullScreenMode.Windowed
            });
            Changed?.Invoke();
        }


        //////////////////////////////////////////////////
        // Overrides //
        //////////////////////////////////////////////////

        private void Awake()
        {
            m_FullScreenSize = DisplayMode == DisplayModes.Windowed ? NativeSize : CurrentSize;
            m_WindowedSize = DisplayMode == DisplayModes.Windowed ? CurrentSize : m_MinSize;
            Services.Register<IDisplayManager>(this);
        }

        private void OnDestroy()
        {
            Services.Unregister<IDisplayManager>(this);
        }

        private void Update()
        {
            m_Frames++;
            m_FramesTime += Time.unscaledDeltaTime;
            if (m_FramesTime >= m_FpsInterval)
            {
                Fps = m_Frames / m_FramesTime;
                m_Frames = 0;
                m_FramesTime = 0f;
            }
        }
    }
}
