using System;
using Scaffold;
using Scaffold.Console;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Scaffold.Example
{
    /// <summary>
    /// Does the host's part: starts the stand-in player, creates the global objects a scene would
    /// hold, runs frames, types each standard-input line into the in-game console and prints what
    /// the console shows. The first argument, if any, is the persistentDataPath.
    /// </summary>
    public static class Program
    {
        private const float ms_FrameTime = 1f / 60f;
        private static TMP_Text ms_Output;
        private static string ms_Printed = string.Empty;

        public static int Main(string[] args)
        {
            Player.Start(args.Length > 0 ? args[0] : null);
            CreateGlobals();

            RunFrames(2);
            PressKey(Key.F9);

            string line;
            while ((line = System.Console.ReadLine()) != null)
            {
                Player.TypeText(line);
                PressKey(Key.Enter);
                RunFrames(3);
            }

            Application.Quit();
            return 0;
        }

        /// <summary>
        /// The objects a global scene would hold, with their serialised fields set as loading does.
        /// </summary>
        private static void CreateGlobals()
        {
            var globals = new GameObject("[Globals]");
            UnityEngine.Object.DontDestroyOnLoad(globals);
            Child(globals, "EventSystem", typeof(EventSystem));
            Child(globals, "CVarManager", typeof(CVarManager));
            Child(globals, "ConsoleManager", typeof(ConsoleManager));
            Child(globals, "SettingsManager", typeof(SettingsManager));

            var canvas = Child(globals, "ConsoleCanvas", typeof(Canvas));
            var panel = Child(canvas, "Panel");
            var scroll = Child(panel, "Scroll", typeof(ScrollRect));
            scroll.GetComponent<ScrollRect>().verticalScrollbar = Child(scroll, "Scrollbar", typeof(Scrollbar)).GetComponent<Scrollbar>();
            ms_Output = Child(scroll, "Output", typeof(TextMeshProUGUI)).GetComponent<TMP_Text>();
            var input = Child(panel, "Input", typeof(TMP_InputField)).GetComponent<TMP_InputField>();

            var view = new GameObject("ConsoleVM");
            view.SetActive(false);
            view.transform.SetParent(canvas.transform);
            var console = view.AddComponent(Type.GetType("Scaffold.Console.ConsoleVM, Scaffold"));
            Player.SetField(console, "m_Panel", panel);
            Player.SetField(console, "m_OutputScroll", scroll.GetComponent<ScrollRect>());
            Player.SetField(console, "m_Output", ms_Output);
            Player.SetField(console, "m_Input", input);
            view.SetActive(true);
        }

        private static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var child = new GameObject(name, components);
            child.transform.SetParent(parent.transform);
            return child;
        }

        private static void PressKey(Key key)
        {
            Player.Press(key);
            RunFrames(1);
            Player.Release(key);
            RunFrames(1);
        }

        /// <summary>
        /// Runs frames at a fixed step, printing what the console output gained after each.
        /// </summary>
        private static void RunFrames(int count)
        {
            for (int i = 0; i < count && Player.IsRunning; i++)
            {
                Player.Frame(ms_FrameTime);
                PrintChanged(ms_Output.text ?? string.Empty, ref ms_Printed);
            }
        }

        private static void PrintChanged(string text, ref string printed)
        {
            if (text != printed)
            {
                System.Console.WriteLine(text.StartsWith(printed) ? text.Substring(printed.Length).TrimStart('\n') : text);
                printed = text;
            }
        }
    }
}
