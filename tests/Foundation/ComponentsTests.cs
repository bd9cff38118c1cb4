/*
 * Exercises the framework's smaller components inside the test player: the console view driven by
 * taps and typed text, and bool console variables bound to a key, a canvas group and an object's
 * active state. It also covers the version label, debug watches, throw helpers, stack-trace
 * parsing, assert failures with their native dialog, simple animations, scene helpers, collision
 * relays and the kilo number format. Most components are added by type name, and their private
 * serialised fields are written through Player.SetField before frames are stepped, the way an
 * inspector would set them. NativeStderr captures native output by pointing file descriptor 2 at a
 * temporary file for the length of an action.
 */
#define SCAFFOLD_ASSERT
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Scaffold.Build;
using Scaffold.Console;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

namespace Scaffold.Tests
{
    public class ComponentsTests : PlayerTest
    {
        [DllImport("libc")] private static extern int dup(int fd);
        [DllImport("libc")] private static extern int dup2(int fd, int to);
        [DllImport("libc")] private static extern int close(int fd);

        // What the action writes to the process's standard error, where the native dialog prints.
        private static string NativeStderr(Action action)
        {
            var path = Path.GetTempFileName();
            // Keeps a duplicate of the real standard error so it can be put back afterwards.
            var saved = dup(2);
            using (var file = File.OpenWrite(path))
            {
                // Points descriptor 2 at the temporary file, so anything native code writes to
                // standard error lands there.
                dup2((int)file.SafeFileHandle.DangerousGetHandle(), 2);
                // The original descriptor is restored in finally, so an action that throws cannot
                // leave standard error redirected; the spare duplicate is then closed.
                try { action(); } finally { dup2(saved, 2); close(saved); }
            }
            // The file is read only after the using block has disposed the stream.
            return File.ReadAllText(path);
        }

        /// <summary>
        /// Writes each named private field by reflection and returns the target, so calls can be
        /// chained into Add or SetEntry.
        /// </summary>
        private static T Set<T>(T target, params (string, object)[] fields)
        {
            foreach (var (field, value) in fields)
            {
                Player.SetField(target, field, value);
            }
            return target;
        }

        // Sets a serialised array of private struct entries to one entry with these fields.
        private static void SetEntry(Component c, string field, params (string, object)[] fields)
        {
            // Finds the field's array type by reflection and makes a one-element array of its
            // element type.
            var array = Array.CreateInstance(c.GetType().GetField(field, (System.Reflection.BindingFlags)36).FieldType.GetElementType(), 1);
            // The entry is created boxed and its fields are set on that box before it is stored,
            // so the array element receives the changed values.
            array.SetValue(Set(Activator.CreateInstance(array.GetType().GetElementType()), fields), 0);
            Player.SetField(c, field, array);
        }

        private static T New<T>(string name) where T : Component => Create(name, typeof(T)).GetComponent<T>();

        /// <summary>
        /// Passes when the summed absolute difference over x, y and z is below 0.001; the failure
        /// message shows the actual vector.
        /// </summary>
        private static void Near(Vector3 e, Vector3 a) => Assert.True(Math.Abs(e.x - a.x) + Math.Abs(e.y - a.y) + Math.Abs(e.z - a.z) < 1e-3f, $"{a}");

        [Fact]
        public void ConsoleVM_F9Opens_EnterRuns_ArrowsRecall()
        {
            Create("Globals", typeof(EventSystem), typeof(CVarManager), typeof(ConsoleManager));
            var panel = Create("Panel");
            var scroll = New<ScrollRect>("Scroll");
            scroll.verticalScrollbar = New<Scrollbar>("Scrollbar");
            var output = New<TextMeshProUGUI>("Output");
            var input = New<TMP_InputField>("Input");
            input.transform.SetParent(panel.transform);
            Set(Add(Create("ConsoleVM"), "Scaffold.Console.ConsoleVM"), ("m_Panel", panel), ("m_OutputScroll", scroll), ("m_Output", output), ("m_Input", input));
            Services.Get<ICVarManager>().Register(new IntCVar("x", panel, "", 0));
            Frames();
            // After the first frame the panel is hidden until F9 is pressed.
            Assert.False(panel.activeSelf);

            Tap(Key.F9);
            Assert.True(panel.activeSelf);
            foreach (var line in new[] { "set x 5", "echo x" })
            {
                Assert.True(Player.TypeText(line));
                Tap(Key.Enter);
            }
            Assert.Contains("x</color> = <color=green>5", output.text);
            // The input field is cleared after each Enter.
            Assert.Equal("", input.text);

            // History is walked from the newest line: the first Up gives "echo x" and the second
            // gives "set x 5"; Down then moves forward to "echo x".
            Tap(Key.UpArrow);
            Tap(Key.UpArrow);
            Assert.Equal("set x 5", input.text);
            Tap(Key.DownArrow);
            Assert.Equal("echo x", input.text);
            Tap(Key.F9);
            Assert.False(panel.activeSelf);
        }

        [Fact]
        public void ConsoleVM_WithoutConsoleManager_StartsHidden()
        {
            var panel = Create("Panel");
            // No ConsoleManager exists here, yet the panel still ends up hidden.
            Set(Add(Create("ConsoleVM"), "Scaffold.Console.ConsoleVM"), ("m_Panel", panel), ("m_Output", New<TextMeshProUGUI>("Output")));
            Frames();
            Assert.False(panel.activeSelf);
        }

        [Fact]
        public void BoolCVarComponents_RegisterToggleByKeyAndDriveGroupAndObject()
        {
            Create("Globals", typeof(CVarManager), typeof(ConsoleManager));
            var host = Create("Host");
            Set(Add(host, "Scaffold.Console.RegisterBoolCVar"), ("m_Id", "hud"), ("m_Value", true));
            Set(Add(host, "Scaffold.Console.BindKeyToBoolCvar"), ("m_Key", Key.H), ("m_CVarId", "hud"));
            var group = New<CanvasGroup>("Group");
            // The group entry maps false to alpha 0.25 and true to alpha 1, with interactable on
            // when true.
            SetEntry(Set(New<BoolCVarToCanvasGroup>("ToGroup"), ("m_CVarId", "hud")), "m_CanvasGroups", ("m_CanvasGroup", group), ("m_Effects", 3), ("m_AlphaWhenFalse", 0.25f), ("m_AlphaWhenTrue", 1f), ("m_InteractableWhenTrue", true));
            var target = Create("Target");
            SetEntry(Set(New<BoolCVarToGameObjectActive>("ToActive"), ("m_CVarId", "hud")), "m_Toggles", ("m_ObjectToToggle", target));
            // Three frames pass before the first check, by which point both outputs show hud's
            // initial true.
            Frames(3);
            Assert.Equal((1f, true, true), (group.alpha, group.interactable, target.activeSelf));

            // One tap of H flips hud from true to false, and the group and the target object both
            // follow.
            Tap(Key.H);
            Assert.Equal("false", Services.Get<ICVarManager>().GetCVar("hud").StringValue);
            Assert.Equal((0.25f, false, false), (group.alpha, group.interactable, target.activeSelf));

            // Destroying the object that registered hud removes the variable one frame later.
            UnityEngine.Object.Destroy(host);
            Frames();
            Assert.Null(Services.Get<ICVarManager>().GetCVar("hud"));
        }

        [Fact]
        public void VersionVM_ShowsVersionFromResources()
        {
            var label = New<TextMeshProUGUI>("Label");
            Player.SetField(New<VersionVM>("Version"), "m_VersionLabel", label);
            Frames();
            // Without the asset each part falls back to -1.
            Assert.Matches(@"^\d+\.\d+\.\d+$", label.text);
        }

        [Fact]
        public void Watches_ThrowIf_StackTrace()
        {
            Debug.Watches.Clear();
            Debug.Watches.Add("fps", "60");
            Debug.Watches.Add("fps", "30");
            Debug.Watches.Add(" ", "ignored");
            Debug.Watches.Add("hp", "5");
            Debug.Watches.Remove("hp");
            // A second Add under "fps" replaces its value rather than adding a line, a blank label
            // is ignored, and Remove drops "hp".
            Assert.Equal(new[] { ("fps", "30") }, Debug.Watches.All.Select(w => (w.Label, w.Value)));
            using (var all = Debug.Watches.All.GetEnumerator())
            {
                Assert.True(all.MoveNext());
                // Adding during enumeration does not throw, and the running enumeration still ends
                // after its one item.
                Debug.Watches.Add("hp", "5");
                Assert.False(all.MoveNext());
            }
            // Watches is static, so it is cleared to stop entries reaching other tests.
            Debug.Watches.Clear();

            // IsNull and IsTrue throw ArgumentException when their condition holds, with the given
            // message; IsFalse(true) and IsNotNull(null) return quietly.
            Assert.Equal("gone", Assert.Throws<ArgumentException>(() => Debug.ThrowIf.IsNull(null, "gone")).Message);
            Assert.Throws<ArgumentException>(() => Debug.ThrowIf.IsTrue(true));
            Debug.ThrowIf.IsFalse(true);
            Debug.ThrowIf.IsNotNull(null);

            // Only the first formatted line is kept, which is the frame of this test method.
            var text = Debug.StackTraceHelper.Format(new System.Diagnostics.StackTrace(true)).Split('\n')[0];
            var frame = Debug.StackTraceHelper.GetStackFrames(text).Single();
            Assert.Equal(("Scaffold.Tests", "ComponentsTests", nameof(Watches_ThrowIf_StackTrace), "()"), (frame.Namespace, frame.FunctionClass, frame.FunctionName, frame.Parameters));
            // A formatted frame reads "   at Namespace.Class.Method(params) in file:line N", and
            // parsing it gives back the same parts.
            Assert.Equal($"   at Scaffold.Tests.ComponentsTests.Watches_ThrowIf_StackTrace() in {frame.Filename}:line {frame.Line}", text);
        }

        [Fact]
        public void AssertFail_LogsEntry_DialogOnlyWhenNotSuppressed_ThrowsWhenAsked()
        {
            Debug.Assert.SuppressDialogs = false;
            // When dialogs are not suppressed, the native message box prints "[MessageBox] Assert
            // Failed" and then the message.
            Assert.Contains("[MessageBox] Assert Failed\nshown", NativeStderr(() => Debug.Assert.Fail("shown")));
            Debug.Assert.SuppressDialogs = true;
            var hidden = NativeStderr(() => Debug.Assert.Fail("hidden"));
            // Suppression is switched off again before asserting, so a failing check cannot leave
            // the static flag set.
            Debug.Assert.SuppressDialogs = false;
            Assert.DoesNotContain("[MessageBox]", hidden);
            var last = Debug.LogEntries.All.Last();
            Assert.Equal(LogTypes.AssertFail, last.LogType);
            // The log entry holds the message, then " | ", then a location ending with this file's
            // name and a line number in parentheses.
            Assert.Matches(@"^hidden \| .*ComponentsTests\.cs:\d+\)$", last.Message);

            // With this static flag set, Fail throws NUnit's AssertionException; finally clears
            // the flag even if the check fails.
            Debug.Assert.ThrowNUnitExceptions = true;
            try
            {
                Assert.Throws<NUnit.Framework.AssertionException>(() => Debug.Assert.Fail("thrown"));
            }
            finally
            {
                Debug.Assert.ThrowNUnitExceptions = false;
            }
        }

        [Fact]
        public void Animations_MoveAndTurnOverTime_BillboardFacesMainCamera()
        {
            var spin = Set(Add(Create("Spin"), "Scaffold.RotateAnimation"), ("m_RotationPerSecond", new Vector3(0, 30, 0)));
            var move = Set(Add(Create("Move"), "Scaffold.TranslateAnimation"), ("m_TranslationPerSecond", new Vector3(1, 2, 0)));
            var anim = Set(Add(Create("Anim"), "Scaffold.AdvancedAnimationOverTime"), ("m_Position1", new Vector3(0, 4, 0)));
            var camera = New<Camera>("Camera");
            camera.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
            var board = Add(Create("Board"), "Scaffold.Billboard");

            // 2 s; the ping-pong is half way back 1.5 s after its Start.
            Frames(4, 0.5f);
            // 30 degrees per second over 2 s is 60 degrees about y, so forward is (sin 60, 0, cos
            // 60), roughly (0.866, 0, 0.5).
            Near(new Vector3(0.8660254f, 0, 0.5f), spin.transform.forward);
            // (1, 2, 0) per second over 2 s moves the object to (2, 4, 0).
            Near(new Vector3(2, 4, 0), move.transform.position);
            Near(new Vector3(0, 2, 0), anim.transform.localPosition);
            // The camera is yawed 90 degrees, so its forward is (1, 0, 0); the billboard faces the
            // opposite way, (-1, 0, 0).
            Near(Vector3.zero - camera.transform.forward, board.transform.forward);
        }

        [Fact]
        public void SceneHelpers_ActOnStart_CollisionEventsRelayMessages()
        {
            var root = Add(Create("Root"), "Scaffold.DontDestroyOnLoad").gameObject;
            var off = Add(Create("Off"), "Scaffold.DisableOnStart").gameObject;
            var build = Add(Create("Build"), "Scaffold.BuildOnly").gameObject;
            Add(build, "Scaffold.HideInHierarchy");
            var camera = New<Camera>("Camera");
            Add(camera.gameObject, "Scaffold.EnableCameraDepthTexture");
            Player.SetField(Add(Create("Pause"), "Scaffold.SetTimescale"), "m_Value", 0.5f);
            Frames();
            // DontDestroyOnLoad moves the object into the scene of that name.
            Assert.Equal("DontDestroyOnLoad", root.scene.name);
            Assert.False(off.activeSelf);
            // BuildOnly leaves its object in place in this player, and HideInHierarchy sets the
            // hide flag on it.
            Assert.True(build != null && build.hideFlags.HasFlag(HideFlags.HideInHierarchy));
            Assert.Equal(DepthTextureMode.Depth, camera.depthTextureMode);
            Assert.Equal(0.5f, Time.timeScale);

            var events = New<CollisionEvents>("Body");
            var other = New<Collider>("Other");
            var seen = "";
            events.TriggerEntered += c => seen += "enter " + c.name;
            events.CollisionEntered += c => seen += ", hit " + c.gameObject.name;
            events.TriggerExited += c => seen += ", exit " + c.name;
            events.SendMessage("OnTriggerEnter", other);
            events.SendMessage("OnCollisionEnter", new Collision { gameObject = other.gameObject });
            events.SendMessage("OnTriggerExit", other);
            // Each message sent is relayed to its matching event in the order it was sent.
            Assert.Equal("enter Other, hit Other, exit Other", seen);

            // Values below 1000 print as they are; larger ones keep three significant digits with
            // K or M, so 12345 gives 12.3K and -1500 gives -1.50K.
            Assert.Equal(new[] { "999", "12.3K", "1.23M", "-1.50K" }, new[] { 999, 12345, 1234567, -1500 }.Select(v => v.KiloFormat()));
        }
    }
}
