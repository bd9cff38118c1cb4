// Stand-in for the Unity engine, not the engine: Application, run as a Linux player.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
    }

    public enum SystemLanguage
    {
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        English = 10,
        French = 14,
        German = 15,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Portuguese = 28,
        Russian = 30,
        Spanish = 34,
        Unknown = 42,
    }

    public static class Application
    {
        private static string ms_PersistentDataPath;

        public static string productName { get; set; } = "Scaffold";

        public static string companyName { get; set; } = "Scaffold";

        public static string version { get; set; } = "1.0";

        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static bool isEditor => false;

        public static bool isPlaying => Player.IsRunning;

        public static bool isFocused { get; internal set; } = true;

        /// <summary>
        /// Raised when the application gains or loses focus.
        /// </summary>
        public static event Action<bool> focusChanged;

        internal static void RaiseFocusChanged(bool hasFocus) => focusChanged?.Invoke(hasFocus);

        public static bool runInBackground { get; set; }

        public static int targetFrameRate { get; set; } = -1;

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

        /// <summary>
        /// The folder the host started the player with, else the user's data folder for the product.
        /// </summary>
        public static string persistentDataPath => ms_PersistentDataPath;

        internal static void Start(string persistentDataPath)
        {
            ms_PersistentDataPath = persistentDataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), companyName, productName);
            Directory.CreateDirectory(ms_PersistentDataPath);
            isFocused = true;
        }

        /// <summary>
        /// Quits at the end of the frame, or at once between frames.
        /// </summary>
        public static void Quit() => Player.Quit();
    }
}
