using System;
using System.Collections.Generic;
using System.Linq;
using Scaffold;
using Scaffold.Achievements;
using Scaffold.Console;
using Scaffold.Findables;
using Scaffold.Haptics;
using Scaffold.Input;
using Scaffold.InputUI;
using Scaffold.Localisation;
using Scaffold.Scenes;
using Scaffold.UI;
using Scaffold.UIScreens;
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
            Services.Get<IConfirmDialogManager>().Open("Quit?", "Yes", () => System.Console.WriteLine("[Confirm] confirmed"), "No", () => System.Console.WriteLine("[Confirm] cancelled"));
            PressKey(Key.F9);

            string line;
            while (Player.IsRunning && (line = System.Console.ReadLine()) != null)
            {
                var keys = KeyLine(line);
                if (keys != null)
                {
                    PressKey(keys);
                    continue;
                }
                // The console takes focus back a frame after something else took it.
                for (int i = 0; i < 3 && !Player.TypeText(line); i++)
                {
                    RunFrames(1);
                }
                PressKey(Key.Enter);
                RunFrames(3);
                // A context switch runs on, as frames would, until its loading screen has gone.
                while (Player.IsRunning && (Services.Get<ISceneManager>().IsContextChanging || Services.Get<ILoadingScreenManager>().IsVisible))
                {
                    RunFrames(1);
                }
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
            var settings = Child(globals, "SettingsManager", typeof(SettingsManager)).GetComponent<SettingsManager>();
            Player.SetField(settings, "m_CVarIds", new[] { "g_language", "input_gamepad_type", "input_haptics", "input_haptics_intensity", "audio_volume", "audio_volume_music", "audio_volume_sfx", "audio_volume_ambient", "audio_volume_dialogue", "audio_volume_ui" });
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
            CreateScenes(globals);
            CreateInput(globals);
            CreateAudio(globals);
            CreateUI(globals);
            CreateScreens(globals);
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
            AddMonitor(managers, "Scaffold.DebugMonitors.AchievementsDebugMonitor", 3);
            AddMonitor(managers, "Scaffold.Localisation.LocalisationDebugMonitor", 3, 1);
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
                AddMonitor(monitors, $"Scaffold.DebugMonitors.{name}DebugMonitor", page, location);
            }
            monitors.SetActive(true);
        }

        /// <summary>
        /// Input: an action asset with a keyboard-and-mouse and a gamepad scheme, each switched to
        /// by its own action, and a gameplay layer, registered from the start; the input UI,
        /// prompt and haptics managers; the input monitor on page 4 (F5).
        /// </summary>
        private static void CreateInput(GameObject globals)
        {
            var asset = ScriptableObject.CreateInstance<InputActionAsset>();
            asset.name = "Controls";
            var schemes = asset.AddActionMap("Schemes");
            var keyboard = schemes.AddAction("KeyboardAndMouse", "<Keyboard>/space");
            keyboard.AddBinding("<Mouse>/leftButton");
            var gamepad = schemes.AddAction("Gamepad", "<Gamepad>/buttonSouth");
            gamepad.AddBinding("<Gamepad>/start");
            var gameplay = asset.AddActionMap("Gameplay");
            var jump = gameplay.AddAction("Jump");
            jump.AddBinding("<Keyboard>/space", groups: "Keyboard&Mouse");
            jump.AddBinding("<Gamepad>/buttonSouth", groups: "Gamepad");
            var layer = ScriptableObject.CreateInstance<InputActionLayer>();
            layer.name = "Gameplay";
            Player.SetField(layer, "m_ActionMaps", new List<InputActionMapRef> { new InputActionMapRef(gameplay) });

            var settings = ScriptableObject.CreateInstance(typeof(Services).Assembly.GetType("Scaffold.Input.InputManagerSettings", true));
            Player.SetField(settings, "m_ActionAssets", new List<InputActionAsset> { asset });
            Player.SetField(settings, "m_Layers", new List<InputActionLayer> { layer });
            Player.SetField(settings, "m_MouseAndKeyboardScheme", SchemeInfo(settings, "Keyboard&Mouse", keyboard, "<Keyboard>", "<Mouse>"));
            Player.SetField(settings, "m_GamepadScheme", SchemeInfo(settings, "Gamepad", gamepad, "<Gamepad>"));

            var input = new GameObject("Input");
            input.SetActive(false);
            input.transform.SetParent(globals.transform);
            Player.SetField(AddInternal(input, "Scaffold.Input.InputManager"), "m_Settings", settings);
            AddInternal(input, "Scaffold.InputUI.InputUIManager");
            input.AddComponent<InputPromptManager>();
            input.AddComponent<HapticsManager>();
            Player.SetField(input.AddComponent<RegisterInputActionLayer>(), "m_Layer", layer);
            AddMonitor(input, "Scaffold.Input.InputDebugMonitor", 4);
            input.SetActive(true);
        }

        /// <summary>
        /// A supported scheme of the input settings: its devices and the action that switches to it.
        /// </summary>
        private static object SchemeInfo(ScriptableObject settings, string name, InputAction action, params string[] devices)
        {
            var info = Activator.CreateInstance(settings.GetType().GetNestedType("SchemeInfo"));
            Player.SetField(info, "m_IsSupported", true);
            Player.SetField(info, "m_InputScheme", new InputSchemeRef(new InputControlScheme(name, devices.Select(d => new InputControlScheme.DeviceRequirement { controlPath = d }))));
            Player.SetField(info, "m_InputAction", new InputActionRef(action));
            return info;
        }

        /// <summary>
        /// Two registered scenes, each holding a findable, and a context loading both, which the
        /// findable "play" switches to when its target is enabled (`findable enable play`); the
        /// loading screen, findable and display managers and the screenshot tool (F12); the scenes,
        /// fps and display monitors on page 5 (F6). Loading screen states are printed.
        /// </summary>
        private static void CreateScenes(GameObject globals)
        {
            var scenes = new List<SceneReference>();
            foreach (var name in new[] { "Forest", "Cave" })
            {
                var path = $"Scenes/{name}.unity";
                Player.RegisterScene(path, () => Player.SetField(new GameObject(name, typeof(Findable)).GetComponent<Findable>(), "m_FindableId", name.ToLowerInvariant()));
                var scene = new SceneReference();
                Player.SetField(scene, "m_Path", path);
                Player.SetField(scene, "m_SceneID", name.ToLowerInvariant());
                scenes.Add(scene);
            }
            var list = ScriptableObject.CreateInstance<SceneList>();
            Player.SetField(list, "m_Scenes", scenes);
            var context = ScriptableObject.CreateInstance<SceneContext>();
            context.name = "Adventure";
            Player.SetField(context, "m_NonGlobalScenes", new List<SceneList> { list });
            Player.SetField(context, "m_ActiveScene", scenes[0]);

            var managers = new GameObject("Scenes");
            managers.SetActive(false);
            managers.transform.SetParent(globals.transform);
            var loading = (ILoadingScreenManager)AddInternal(managers, "Scaffold.Scenes.LoadingScreenManager");
            foreach (var (field, value) in new[] { ("m_ShowDuration", 0.25f), ("m_MinimumDuration", 0.5f), ("m_HideDuration", 0.25f) })
            {
                Player.SetField(loading, field, value);
            }
            AddInternal(managers, "Scaffold.Findables.FindableManager");
            AddInternal(managers, "Scaffold.Display.DisplayManager");
            AddInternal(managers, "Scaffold.Tools.RuntimeScreenshotTool");
            foreach (var (name, location) in new[] { ("Scenes", 0), ("Fps", 1), ("DisplayFps", 2) })
            {
                AddMonitor(managers, $"Scaffold.DebugMonitors.{name}DebugMonitor", 5, location);
            }
            managers.SetActive(true);

            var view = Child(globals, "LoadingScreen");
            view.SetActive(false);
            var canvas = Child(view, "Canvas", typeof(Canvas), typeof(CanvasGroup));
            var status = Child(canvas, "Status", typeof(TextMeshProUGUI)).GetComponent<TMP_Text>();
            ms_Printed.Add(("[Loading status] ", status, string.Empty));
            var vm = view.AddComponent<LoadingScreenVM>();
            Player.SetField(vm, "m_Canvas", canvas.GetComponent<Canvas>());
            Player.SetField(vm, "m_CanvasGroup", canvas.GetComponent<CanvasGroup>());
            Player.SetField(vm, "m_ProgressBar", Child(canvas, "Progress", typeof(Slider)).GetComponent<Slider>());
            Player.SetField(vm, "m_StatusLabel", status);
            view.SetActive(true);

            loading.Showing += () => System.Console.WriteLine("[Loading] showing");
            loading.Shown += () => System.Console.WriteLine("[Loading] shown");
            loading.Hiding += () => System.Console.WriteLine("[Loading] hiding");
            loading.Hidden += () => System.Console.WriteLine("[Loading] hidden");

            var play = Child(globals, "Play", typeof(Findable));
            var target = Child(play, "SwitchToAdventure");
            target.SetActive(false);
            Player.SetField(target.AddComponent<SwitchSceneContext>(), "m_Context", context);
            Player.SetField(play.GetComponent<Findable>(), "m_FindableId", "play");
            Player.SetField(play.GetComponent<Findable>(), "m_Target", target);
        }

        /// <summary>
        /// Audio: the manager with a mixer per bus over the mixer asset in Resources (each bus
        /// exposes its volume and fader), the music, sfx, ambience and listener managers with one
        /// listener; the music and sfx monitors on page 6 (F7).
        /// </summary>
        private static void CreateAudio(GameObject globals)
        {
            var audio = new GameObject("Audio");
            audio.SetActive(false);
            audio.transform.SetParent(globals.transform);
            var asset = Resources.Load<UnityEngine.Audio.AudioMixer>("Audio/Mixer");
            var manager = AddInternal(audio, "Scaffold.Audio.AudioManager");
            foreach (var bus in new[] { "Master", "Music", "Sfx", "Ambient", "Dialogue", "UI" })
            {
                var mixer = AddInternal(Child(audio, bus + "Mixer"), "Scaffold.Audio.Mixer");
                var group = ScriptableObject.CreateInstance<UnityEngine.Audio.AudioMixerGroup>();
                group.name = bus;
                Player.SetField(mixer, "m_Mixer", asset);
                Player.SetField(mixer, "m_MixerGroup", group);
                Player.SetField(mixer, "m_VolumeName", bus + "Volume");
                Player.SetField(mixer, "m_FaderName", bus + "Fade");
                Player.SetField(manager, $"m_{bus}Mixer", mixer);
            }
            foreach (var name in new[] { "MusicManager", "SfxManager", "AmbientSfxManager" })
            {
                AddInternal(audio, "Scaffold.Audio." + name);
            }
            var listener = Child(audio, "AudioListener", typeof(AudioListener));
            Player.SetField(AddInternal(audio, "Scaffold.Audio.AudioListenerManager"), "m_Listeners", new[] { listener.transform });
            AddMonitor(audio, "Scaffold.Audio.MusicDebugMonitor", 6);
            AddMonitor(audio, "Scaffold.Audio.SfxDebugMonitor", 6, 1);
            audio.SetActive(true);
        }

        /// <summary>
        /// The `ui` monitor on page 7 (F8): the selected object (the console's input field while
        /// it is open) and what the pointer is over.
        /// </summary>
        private static void CreateUI(GameObject globals)
        {
            var ui = Child(globals, "UI");
            ui.SetActive(false);
            AddMonitor(ui, "Scaffold.UI.UIDebugMonitor", 7);
            ui.SetActive(true);
        }

        /// <summary>
        /// UI screens: the screen manager, a menu screen (layer 0) that ShowScreen opens at start,
        /// the confirm dialog manager with its modal view (layer 1: title, confirm and cancel
        /// buttons, whose texts are printed); the uiscreens monitor on page 7 (F8) at the top right.
        /// </summary>
        private static void CreateScreens(GameObject globals)
        {
            var screens = Child(globals, "Screens");
            screens.SetActive(false);
            AddInternal(screens, "Scaffold.UIScreens.ScreenManager");
            var menu = Screen(screens, "Menu", 0, "Play");
            var modal = Screen(screens, "Confirm", 1, "Title", "Yes", "No");
            var dialog = AddInternal(screens, "Scaffold.UIScreens.ConfirmDialogManager");
            Player.SetField(dialog, "m_Modal", modal);
            foreach (var (field, index) in new[] { ("m_Title", 0), ("m_ConfirmLabel", 1), ("m_CancelLabel", 2) })
            {
                var label = modal.transform.GetChild(index);
                Player.SetField(dialog, field, label.GetComponent<LocalisedText>());
                ms_Printed.Add(($"[Confirm {label.name}] ", label.GetComponent<TMP_Text>(), string.Empty));
            }
            Player.SetField(dialog, "m_ConfirmButton", modal.transform.GetChild(1).GetComponent<UIClickable>());
            Player.SetField(dialog, "m_CancelButton", modal.transform.GetChild(2).GetComponent<UIClickable>());
            AddMonitor(screens, "Scaffold.UIScreens.UIScreensDebugMonitor", 7, (int)Scaffold.DebugMonitors.Locations.TopRight);
            Player.SetField(Child(screens, "ShowMenu").AddComponent<ShowScreen>(), "m_ScreenId", "Menu");
            screens.SetActive(true);
        }

        /// <summary>
        /// A screen view with its canvas group and animations, and a labelled button per name.
        /// </summary>
        private static UIScreenView Screen(GameObject parent, string id, int layer, params string[] buttons)
        {
            var go = Child(parent, id, typeof(CanvasGroup), typeof(UIAnimations));
            var view = go.AddComponent<UIScreenView>();
            foreach (var (field, value) in new (string, object)[] { ("m_Id", id), ("m_LayerId", layer), ("m_CanvasGroup", go.GetComponent<CanvasGroup>()), ("m_Animations", go.GetComponent<UIAnimations>()) })
            {
                Player.SetField(view, field, value);
            }
            foreach (var name in buttons)
            {
                Child(go, name, typeof(UISelectable), typeof(UIClickable), typeof(TextMeshProUGUI), typeof(LocalisedText));
            }
            return view;
        }

        /// <summary>
        /// Adds a debug monitor on its page and corner (an index of Locations), as a scene sets them.
        /// </summary>
        private static void AddMonitor(GameObject host, string typeName, int page, int location = 0)
        {
            var monitor = AddInternal(host, typeName);
            Player.SetField(monitor, "m_PageId", page);
            Player.SetField(monitor, "m_Location", (Scaffold.DebugMonitors.Locations)location);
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

        /// <summary>
        /// Presses the keys together for a frame and releases them on the next.
        /// </summary>
        private static void PressKey(params Key[] keys)
        {
            Array.ForEach(keys, Player.Press);
            RunFrames(1);
            Array.ForEach(keys, Player.Release);
            RunFrames(1);
        }

        /// <summary>
        /// The keys of a line that is just Key names in angle brackets joined by '+', such as
        /// &lt;F2&gt; or &lt;Shift+F12&gt; (a modifier named without its side is the left one);
        /// null for any other line.
        /// </summary>
        private static Key[] KeyLine(string line)
        {
            if (line.Length < 3 || line[0] != '<' || line[line.Length - 1] != '>')
            {
                return null;
            }
            var keys = new List<Key>();
            foreach (var name in line.Substring(1, line.Length - 2).Split('+'))
            {
                var known = Array.Find(new[] { name, "Left" + name }, n => Enum.IsDefined(typeof(Key), n));
                if (known == null)
                {
                    return null;
                }
                keys.Add(Enum.Parse<Key>(known));
            }
            return keys.ToArray();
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
