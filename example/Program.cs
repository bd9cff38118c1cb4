using System;
using System.Collections.Generic;
using Scaffold;
using Scaffold.Achievements;
using Scaffold.Console;
using Scaffold.Localisation;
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
        private static readonly List<(string Prefix, TMP_Text Text, string Printed)> ms_Printed = new List<(string, TMP_Text, string)>();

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
            AddInternal(Child(globals, "SaveSlotsManager"), "Scaffold.SaveSlots.SaveSlotsManager");

            var canvas = Child(globals, "ConsoleCanvas", typeof(Canvas));
            var panel = Child(canvas, "Panel");
            var scroll = Child(panel, "Scroll", typeof(ScrollRect));
            scroll.GetComponent<ScrollRect>().verticalScrollbar = Child(scroll, "Scrollbar", typeof(Scrollbar)).GetComponent<Scrollbar>();
            var output = Child(scroll, "Output", typeof(TextMeshProUGUI)).GetComponent<TMP_Text>();
            ms_Printed.Add((string.Empty, output, string.Empty));
            var input = Child(panel, "Input", typeof(TMP_InputField)).GetComponent<TMP_InputField>();

            var view = new GameObject("ConsoleVM");
            view.SetActive(false);
            view.transform.SetParent(canvas.transform);
            var console = AddInternal(view, "Scaffold.Console.ConsoleVM");
            Player.SetField(console, "m_Panel", panel);
            Player.SetField(console, "m_OutputScroll", scroll.GetComponent<ScrollRect>());
            Player.SetField(console, "m_Output", output);
            Player.SetField(console, "m_Input", input);
            view.SetActive(true);

            CreateDebugMonitors(globals);
            CreateAchievementsAndLocalisation(globals);
        }

        /// <summary>
        /// Achievements kept by the generic platform manager, localisation from the database in
        /// Resources, their monitors on page 3 (F4), and a localised title printed as it changes.
        /// </summary>
        private static void CreateAchievementsAndLocalisation(GameObject globals)
        {
            var managers = new GameObject("AchievementsAndLocalisation");
            managers.SetActive(false);
            managers.transform.SetParent(globals.transform);
            AddInternal(managers, "Scaffold.Achievements.GenericPlatformManager");
            var list = ScriptableObject.CreateInstance<AchievementList>();
            var achievements = new List<Achievement>();
            foreach (var id in new[] { "first_steps", "explorer" })
            {
                achievements.Add(ScriptableObject.CreateInstance<Achievement>());
                achievements[achievements.Count - 1].name = id;
            }
            Player.SetField(list, "m_Achievements", achievements);
            Player.SetField(managers.AddComponent<AchievementsManager>(), "m_Achievements", list);
            Player.SetField(AddInternal(managers, "Scaffold.Localisation.LocalisationManager"), "m_Database", Resources.Load<LocalisationDatabase>("Localisation/Database"));
            foreach (var (type, location) in new[] { ("DebugMonitors.AchievementsDebugMonitor", 0), ("Localisation.LocalisationDebugMonitor", 1) })
            {
                var monitor = AddInternal(managers, "Scaffold." + type);
                Player.SetField(monitor, "m_PageId", 3);
                Player.SetField(monitor, "m_Location", (Scaffold.DebugMonitors.Locations)location);
            }
            managers.SetActive(true);

            var title = Child(globals, "Title", typeof(TextMeshProUGUI), typeof(LocalisedText));
            Player.SetField(title.GetComponent<LocalisedText>(), "m_ID", "menu.title");
            title.GetComponent<LocalisedText>().SetTag("{name}", Application.productName);
            ms_Printed.Add(("[Title] ", title.GetComponent<TMP_Text>(), string.Empty));
        }

        /// <summary>
        /// The overlay: a canvas with a label per corner, and the built-in monitors laid out on
        /// pages (F1 is page 0); page 0 is the one `monitor show` shows.
        /// </summary>
        private static void CreateDebugMonitors(GameObject globals)
        {
            var canvas = Child(globals, "DebugMonitorsCanvas", typeof(Canvas));
            var labels = new TMP_Text[4];
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i] = Child(canvas, ((Scaffold.DebugMonitors.Locations)i).ToString(), typeof(TextMeshProUGUI)).GetComponent<TMP_Text>();
                ms_Printed.Add(($"[{labels[i].name}] ", labels[i], string.Empty));
            }

            var manager = new GameObject("DebugMonitorsManager");
            manager.SetActive(false);
            manager.transform.SetParent(globals.transform);
            var component = AddInternal(manager, "Scaffold.DebugMonitors.DebugMonitorsManager");
            Player.SetField(component, "m_PageId", 0);
            Player.SetField(component, "m_Canvas", canvas.GetComponent<Canvas>());
            Player.SetField(component, "m_Labels", labels);
            manager.SetActive(true);

            var monitors = Child(globals, "DebugMonitors");
            monitors.SetActive(false);
            foreach (var (name, page, location) in new[] { ("Time", 0, 0), ("Watches", 0, 1), ("Log", 1, 0), ("LastError", 1, 1), ("Memory", 2, 0), ("Cameras", 2, 1) })
            {
                var monitor = AddInternal(monitors, $"Scaffold.DebugMonitors.{name}DebugMonitor");
                Player.SetField(monitor, "m_PageId", page);
                Player.SetField(monitor, "m_Location", (Scaffold.DebugMonitors.Locations)location);
            }
            monitors.SetActive(true);
        }

        /// <summary>
        /// Adds a framework component that is internal to it, by name, as a scene refers to a script.
        /// </summary>
        private static Component AddInternal(GameObject gameObject, string typeName)
        {
            return gameObject.AddComponent(typeof(Services).Assembly.GetType(typeName, true));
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
                PrintChanged();
            }
        }

        /// <summary>
        /// Prints what each watched text gained, or all of it when it was replaced.
        /// </summary>
        private static void PrintChanged()
        {
            for (int i = 0; i < ms_Printed.Count; i++)
            {
                var (prefix, label, printed) = ms_Printed[i];
                var text = label.text ?? string.Empty;
                if (text != printed)
                {
                    var added = printed.Length > 0 && text.StartsWith(printed) ? text.Substring(printed.Length).TrimStart('\n') : text;
                    System.Console.WriteLine(prefix + added);
                    ms_Printed[i] = (prefix, label, text);
                }
            }
        }
    }
}
