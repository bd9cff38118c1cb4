/*
 * Tests scene-context loading, findables, debug monitors, screenshots and the splash sequence
 * against registered scenes. Each registered scene path creates one named root object when it
 * loads, and m_Roots records it, so a missing key means the scene never loaded. SceneReference,
 * SceneList and SceneContext assets are built in code by setting their serialised fields.
 * Components are added on inactive objects so those fields are set before OnEnable. The scene
 * manager is found through Services and watched through its events, the active Unity scene, the
 * log error count and time scale.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using Scaffold.Build;
using Scaffold.Console;
using Scaffold.Display;
using Scaffold.Findables;
using Scaffold.Scenes;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using USceneManager = UnityEngine.SceneManagement.SceneManager;

namespace Scaffold.Tests
{
    public class ScenesTests : PlayerTest
    {
        /// <summary>
        /// Short aliases for the five registered scene paths.
        /// </summary>
        private const string G = "Scenes/G.unity", A = "Scenes/A.unity", B = "Scenes/B.unity", W = "Scenes/W.unity", L = "Scenes/L.unity";
        /// <summary>
        /// Filled by the callbacks registered in the constructor, keyed by scene path.
        /// </summary>
        private readonly Dictionary<string, GameObject> m_Roots = new Dictionary<string, GameObject>();

        /// <summary>
        /// Each registered scene holds one root; W is allowed on Windows only, L on Linux only (the
        /// version manager reports Windows).
        /// </summary>
        public ScenesTests()
        {
            foreach (var path in new[] { G, A, B, W, L })
            {
                // foreach gives each pass its own path variable, so each callback records the root
                // under its own scene.
                Player.RegisterScene(path, () => m_Roots[path] = new GameObject(path + " root"));
            }
            var console = Create("Console", typeof(CVarManager), typeof(ConsoleManager));
            // Kept across scene loads so Run still reaches the console after a context switch.
            Object.DontDestroyOnLoad(console);
        }

        private static ISceneManager Scenes => Services.Get<ISceneManager>();

        private static SceneReference Ref(string path, PlatformFlags platforms = PlatformFlags.All)
        {
            var scene = new SceneReference();
            Player.SetField(scene, "m_Path", path);
            // The id is "id-" plus the path, which is the form SceneListLookupSkipsAnEmptySlot
            // looks up.
            Player.SetField(scene, "m_SceneID", "id-" + path);
            Player.SetField(scene, "m_AllowedPlatforms", platforms);
            return scene;
        }

        private static SceneContext Context(SceneReference[] nonGlobal, SceneReference active = null, params SceneReference[] global)
        {
            var context = ScriptableObject.CreateInstance<SceneContext>();
            // Global and non-global scenes are each wrapped in one SceneList; omitting global
            // gives an empty list.
            foreach (var (field, scenes) in new[] { ("m_GlobalScenes", global), ("m_NonGlobalScenes", nonGlobal) })
            {
                var list = ScriptableObject.CreateInstance<SceneList>();
                Player.SetField(list, "m_Scenes", scenes.ToList());
                Player.SetField(context, field, new List<SceneList> { list });
            }
            // Without an active reference an empty SceneReference is stored in place of null.
            Player.SetField(context, "m_ActiveScene", active ?? new SceneReference());
            return context;
        }

        private static T Inactive<T>(string typeName, params (string Field, object Value)[] fields)
        {
            var go = Create(typeName);
            go.SetActive(false);
            var component = Add(go, typeName);
            foreach (var (field, value) in fields)
            {
                Player.SetField(component, field, value);
            }
            go.SetActive(true);
            // Cast through object so T can be an interface the component implements.
            return (T)(object)component;
        }

        [Fact]
        public void BootstrapLoadsTheContextScenesAndMergesTheGlobalOnes()
        {
            // The static flag is cleared so the bootstrapper runs in this test even when an
            // earlier one in the same process has already set it.
            typeof(ISceneManager).Assembly.GetType("Scaffold.Scenes.SceneBootstrapper").GetField("ms_HasRun", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            // Non-global scenes are A, W (Windows only) and L (Linux only); A is active and G is
            // global.
            var context = Context(new[] { Ref(A), Ref(W, PlatformFlags.Windows), Ref(L, PlatformFlags.Linux) }, Ref(A), Ref(G));
            Inactive<MonoBehaviour>("Scaffold.Scenes.SceneBootstrapper", ("m_Context", context));
            Frames(3);

            Assert.Same(context, Scenes.Context);
            // G's root ends up in a scene named "[Globals]", so the global scene is merged rather
            // than listed.
            Assert.Equal("[Globals]", m_Roots[G].scene.name);
            Assert.Equal(A, USceneManager.GetActiveScene().path);
            // W loads because the platform is reported as Windows; L is skipped, so its root never
            // appears.
            Assert.Equal(new[] { A, W }, Scenes.LoadedScenes.Select(s => s.Path).OrderBy(p => p));
            Assert.False(m_Roots.ContainsKey(L));
        }

        [Fact]
        public void LoadContextImmediateSetsTheContextAndSkipsScenesNotAllowed()
        {
            var context = Context(new[] { Ref(L, PlatformFlags.Linux), Ref(A) });
            Assert.True(Scenes.LoadContextImmediate(context));
            Frames();
            Assert.Same(context, Scenes.Context);
            Assert.Equal(A, USceneManager.GetActiveScene().path);
            // The Linux-only scene is skipped and A, the only one left, becomes active.
            Assert.Equal(new[] { A }, Scenes.LoadedScenes.Select(s => s.Path));
        }

        [Fact]
        public void LoadContextImmediateLoadsTheAdditionalScenes()
        {
            Assert.True(Scenes.LoadContextImmediate(Context(new[] { Ref(A) }), new[] { Ref(B) }));
            Frames();
            Assert.Equal(new[] { A, B }, Scenes.LoadedScenes.Select(s => s.Path));
            // A fresh reference with B's path reports IsLoaded, so it does not need to be the
            // instance that was loaded.
            Assert.True(Ref(B).IsLoaded);
        }

        [Fact]
        public void SceneListLookupSkipsAnEmptySlot()
        {
            var list = ScriptableObject.CreateInstance<SceneList>();
            // The null entry is skipped when searching by id.
            Player.SetField(list, "m_Scenes", new List<SceneReference> { null, Ref(A) });
            Assert.Equal(A, list.GetByID("id-" + A).Path);
            Assert.False(list.ContainsID("id-" + B));
        }

        [Fact]
        public void ContextSwitchListsOnlyTheScenesThatLoadedAndUnloadsThemWithoutError()
        {
            Scenes.LoadContextAsync(Context(new[] { Ref(A), Ref(L, PlatformFlags.Linux) }));
            Frames(20);
            Assert.Equal(new[] { A }, Scenes.LoadedScenes.Select(s => s.Path));
            // Error count taken after the first switch; the second switch unloads A without
            // logging an error, even though L never loaded.
            int errors = Debug.LogEntries.ErrorCount;
            Scenes.LoadContextAsync(Context(new[] { Ref(B) }));
            Frames(20);
            Assert.Equal((errors, false), (Debug.LogEntries.ErrorCount, Ref(A).IsLoaded));
        }

        [Fact]
        public void NullContextIsRefusedWithAnErrorAndTimeLeftRunning()
        {
            int errors = Debug.LogEntries.ErrorCount;
            Assert.Null(Scenes.LoadContextAsync(null));
            Frames(20);
            // A null context returns null, logs exactly one error and leaves timeScale at 1.
            Assert.Equal((errors + 1, 1f), (Debug.LogEntries.ErrorCount, Time.timeScale));
        }

        [Fact]
        public void ContextSwitchRaisesItsPhasesInOrderWithTheLoadingScreenShownWhileUnloading()
        {
            var loading = Inactive<ILoadingScreenManager>("Scaffold.Scenes.LoadingScreenManager");
            var canvas = Create("LoadingCanvas", typeof(Canvas), typeof(CanvasGroup));
            var label = Create("Status", typeof(TextMeshProUGUI)).GetComponent<TMP_Text>();
            Inactive<LoadingScreenVM>(typeof(LoadingScreenVM).FullName, ("m_Canvas", canvas.GetComponent<Canvas>()), ("m_CanvasGroup", canvas.GetComponent<CanvasGroup>()), ("m_StatusLabel", label));
            bool shown = false;
            loading.Showing += () => shown = true;
            // loadingScreenId -1 loads with no loading screen, so Showing is never raised.
            Scenes.LoadContextAsync(Context(new[] { Ref(A) }), loadingScreenId: -1);
            Frames(20);
            Assert.True(Ref(A).IsLoaded);
            Assert.False(shown);

            var phases = new List<string>();
            void Log(string phase) => phases.Add(phase);
            float shownAt = 0f, resumedAt = 0f;
            loading.Shown += () => shownAt = Time.unscaledTime;
            Scenes.ContextChanging += () => Log("Changing");
            Scenes.CanUnload += _ => Log("CanUnload");
            Scenes.Unloading += _ => Log($"Unloading {loading.State} {canvas.activeSelf} {canvas.GetComponent<CanvasGroup>().alpha}");
            Scenes.Progress += _ => Log("Progress");
            Scenes.Loading += _ => Log($"Loading {Time.timeScale}");
            Scenes.CanResume += _ => Log("CanResume");
            Scenes.Loaded += _ => Log("Loaded");
            Scenes.ContextChanged += () => Log("Changed");
            Scenes.ContextChanged += () => resumedAt = Time.unscaledTime;
            var target = Context(new[] { Ref(B) }, Ref(B));
            // Enabling SwitchSceneContext starts the switch to target; 300 frames give it time to
            // finish.
            Inactive<SwitchSceneContext>(typeof(SwitchSceneContext).FullName, ("m_Context", target));
            Frames(300);

            // Consecutive duplicates are dropped, since Progress repeats. Unloading happens with
            // the screen Shown and its canvas active at alpha 1, and loading happens at timeScale
            // 0.
            Assert.Equal(new[] { "Changing", "CanUnload", "Unloading Shown True 1", "Progress", "Loading 0", "Progress", "CanResume", "Progress", "Loaded", "Changed" }, phases.Where((p, i) => i == 0 || phases[i - 1] != p));
            // At least 2 s of unscaled time pass between the screen being fully shown and
            // ContextChanged.
            Assert.True(resumedAt - shownAt >= 2f);
            // Afterwards time runs again, the screen is hidden with its canvas inactive, and A has
            // been unloaded.
            Assert.Equal((1f, ILoadingScreenManager.States.Hidden, false, false), (Time.timeScale, loading.State, Ref(A).IsLoaded, canvas.activeSelf));
            Assert.Equal(B, USceneManager.GetActiveScene().path);
        }

        [Fact]
        public void FindablesResolveAndTheCommandTogglesTheirObjects()
        {
            var manager = Inactive<IFindableManager>("Scaffold.Findables.FindableManager");
            var door = Create("Door", typeof(Findable));
            Player.SetField(door.GetComponent<Findable>(), "m_FindableId", "door");
            var lamp = Create("Lamp");
            var sync = Create("Sync");
            sync.SetActive(false);
            // The controller is referenced by findable id and the target by direct object; the
            // sync keeps the lamp's active state matching the door.
            Player.SetField(sync.AddComponent<SyncActiveWithFindable>(), "m_Controller", new GameObjectRef("door"));
            Player.SetField(sync.GetComponent<SyncActiveWithFindable>(), "m_Target", new GameObjectRef(lamp));
            sync.SetActive(true);
            Frames();

            Assert.Same(door.transform, manager.GetComponent<Transform>("door"));
            Assert.Same(door.transform, (Transform)new GameObjectRef("door"));
            Assert.Contains("Findable GameObjects: <color=white>1</color>", Run("findable status", 2));
            // Toggling deactivates the door, and through the sync the lamp; a second toggle turns
            // both back on.
            Assert.Contains("Setting inactive: 'door'", Run("findable toggle door", 2));
            Assert.False(door.activeSelf);
            Assert.False(lamp.activeSelf);
            Run("findable toggle door", 2);
            Assert.True(lamp.activeSelf);
        }

        [Fact]
        public void FindableDuplicateOrRenamedKeepsTheRegisteredEntry()
        {
            var manager = Inactive<IFindableManager>("Scaffold.Findables.FindableManager");
            var first = Create("First", typeof(Findable));
            var second = Create("Second", typeof(Findable));
            foreach (var go in new[] { first, second })
            {
                // Both objects register the same id; the first stays registered after the second
                // is destroyed.
                Player.SetField(go.GetComponent<Findable>(), "m_FindableId", "dup");
            }
            Frames();
            Object.Destroy(second);
            Frames();
            Assert.Same(first, manager.GetGameObject("dup"));

            // Renamed after registering, it can no longer unregister: the entry outlives it.
            Player.SetField(first.GetComponent<Findable>(), "m_FindableId", "renamed");
            Object.Destroy(first);
            Frames();
            // The listing shows "dup" in red once the object behind that entry is gone.
            Assert.Contains("<color=red>dup</color>", Run("findable go", 2));
        }

        [Fact]
        public void FpsMonitorShowsTheDisplayManagersFigure()
        {
            var labels = new[] { Create("Label", typeof(TextMeshProUGUI)).GetComponent<TMP_Text>() };
            // Page 0 with one label; the FPS monitor is shown before any DisplayManager exists.
            Inactive<MonoBehaviour>("Scaffold.DebugMonitors.DebugMonitorsManager", ("m_PageId", 0), ("m_Canvas", Create("Canvas", typeof(Canvas)).GetComponent<Canvas>()), ("m_Labels", labels));
            Inactive<MonoBehaviour>("Scaffold.DebugMonitors.FpsDebugMonitor");
            Run("monitor show", 2);
            Assert.Contains("No DisplayManager", labels[0].text);

            var display = Inactive<IDisplayManager>("Scaffold.Display.DisplayManager");
            display.TargetFps = FrameRateTargets.Locked30;
            // Forty frames of 1/30 s each should give 30 fps to two decimal places.
            Frames(40, 1f / 30f);
            Assert.Equal(30f, display.Fps, 2);
            // The label has to end in a new line with "V", a sized "30", then "/30".
            Assert.Matches(@"\nV<size=[^>]+>30</size>/30$", labels[0].text);
        }

        [Fact]
        public void F12WritesABlankPngOfTheScreenSizeAndShiftDoublesIt()
        {
            Inactive<MonoBehaviour>("Scaffold.Tools.RuntimeScreenshotTool", ("m_Directory", m_DataPath));
            var folder = Path.Combine(m_DataPath, Application.productName);
            // The first pass writes a 1920×1080 image; the second holds right Shift and expects
            // double, 3840×2160.
            foreach (var (shift, width, height) in new[] { (false, 1920, 1080), (true, 3840, 2160) })
            {
                if (shift)
                {
                    Player.Press(UnityEngine.InputSystem.Key.RightShift);
                }
                Tap(UnityEngine.InputSystem.Key.F12);
                // Single works because each pass deletes its file at the end.
                var png = File.ReadAllBytes(Directory.GetFiles(folder, "*.png").Single());
                // PNG integers are big-endian. Width and height sit at 16 and 20 inside IHDR. 8
                // signature bytes plus IHDR's 4 length, 4 type, 13 data and 4 CRC bytes put the
                // next chunk's length at 33 and its data at 41.
                int At(int index) => BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(index));
                Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8));
                Assert.Equal((width, height), (At(16), At(20)));
                using var pixels = new ZLibStream(new MemoryStream(png, 41, At(33)), CompressionMode.Decompress);
                var rows = new MemoryStream();
                pixels.CopyTo(rows);
                // Each row is one filter byte plus 3 bytes per pixel, so 1920×1080 gives 1080 ×
                // 5761 = 6,221,880 bytes.
                Assert.Equal(height * (1 + width * 3L), rows.Length);
                File.Delete(Directory.GetFiles(folder).Single());
            }
        }

        /// <summary>
        /// Plays a splash sequence of screens with these fade-in times until it loads its next
        /// context; returns each screen's alpha per 0.05 s frame (-1 while hidden).
        /// </summary>
        private List<float>[] PlaySplash(SceneContext next, params float[] fadeIns)
        {
            var screens = fadeIns.Select(_ => Create("Screen", typeof(CanvasGroup))).ToArray();
            var alphas = screens.Select(_ => new List<float>()).ToArray();
            // The array is typed as SplashScreenVM[] so it can be assigned to m_Screens.
            var vms = Array.CreateInstance(typeof(ISceneManager).Assembly.GetType("Scaffold.SplashScreen.SplashScreenVM"), screens.Length);
            for (int i = 0; i < screens.Length; i++)
            {
                screens[i].SetActive(false);
                vms.SetValue(Add(screens[i], vms.GetType().GetElementType().FullName), i);
                Player.SetField(vms.GetValue(i), "m_CanvasGroup", screens[i].GetComponent<CanvasGroup>());
                Player.SetField(vms.GetValue(i), "m_FadeInDuration", fadeIns[i]);
                screens[i].SetActive(true);
            }
            Inactive<MonoBehaviour>("Scaffold.SplashScreen.SplashSequenceVM", ("m_NextContext", next), ("m_Screens", vms));
            // Runs until the sequence sets a context, at most 400 frames of 0.05 s, which is 20 s.
            for (int frame = 0; frame < 400 && Scenes.Context == null; frame++)
            {
                Frames(1, 0.05f);
                for (int i = 0; i < screens.Length; i++)
                {
                    alphas[i].Add(screens[i].activeSelf ? screens[i].GetComponent<CanvasGroup>().alpha : -1f);
                }
            }
            return alphas;
        }

        [Fact]
        public void SplashSequencePlaysEachScreenThenLoadsTheNextContext()
        {
            var next = Context(new[] { Ref(A) });
            var alphas = PlaySplash(next, 0.5f, 0.5f);
            Assert.Same(next, Scenes.Context);
            Assert.All(alphas, a => Assert.Equal(-1f, a.Last()));
            // Each fades in, holds at 1 for 2 s and fades out, the second only after the first.
            Assert.True(alphas[0].Count(x => x == 1f) >= 38);
            // The second screen first becomes visible only after the first was last visible.
            Assert.True(alphas[1].FindIndex(x => x >= 0f) > alphas[0].FindLastIndex(x => x >= 0f));
            // Every screen has a frame with partial alpha, which shows it faded.
            Assert.All(alphas, a => Assert.Contains(a, x => x > 0f && x < 1f));
        }

        [Fact]
        public void SplashScreenIsHiddenBeforeItsFadeInAndAZeroFadeInHoldsAtOne()
        {
            var alphas = PlaySplash(Context(new[] { Ref(A) }), 0f, 0.5f);
            // With no fade-in, the first screen is at alpha 1 from its first visible frame and
            // still holds for about 40 frames.
            Assert.True(alphas[0].Count(x => x == 1f) >= 38);
            // The second screen's first visible alpha is below 1, so it is shown only once its
            // fade-in starts.
            Assert.True(alphas[1].First(x => x >= 0f) < 1f);
        }
    }
}
