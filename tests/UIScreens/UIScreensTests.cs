/*
 * Tests the screen system through its public interfaces: a ScreenManager added by type name,
 * UIScreenView objects built in code, and the confirm and dialog view models. Screen builds each
 * view while its GameObject is inactive, so that its serialised fields are in place before Unity
 * runs the view's Awake and OnEnable, and gives it child buttons to select. The tests open and
 * close screens and modals on different layers, advance frames so transitions finish, and then
 * check focus, the selected control, visibility, events and callbacks. The loading test keeps its
 * objects alive across a scene load so that focus can be checked before and after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Scaffold.DebugMonitors;
using Scaffold.Localisation;
using Scaffold.Scenes;
using Scaffold.UI;
using Scaffold.UI.Animations;
using Scaffold.UIScreens;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Scaffold.Tests
{
    public class UIScreensTests : PlayerTest
    {
        private readonly EventSystem m_System;
        private readonly IScreenManager m_Screens;

        public UIScreensTests()
        {
            m_System = Create("EventSystem", typeof(EventSystem)).GetComponent<EventSystem>();
            // The manager is added by type name and used only through IScreenManager.
            m_Screens = (IScreenManager)Add(Create("Screens"), "Scaffold.UIScreens.ScreenManager");
        }

        private GameObject Selected => m_System.currentSelectedGameObject;

        /// <summary>A screen with animations, a canvas group unless told otherwise, and a button per name.</summary>
        private static UIScreenView Screen(string id, int layer, bool group = true, params string[] buttons)
        {
            var go = Create(id, typeof(RectTransform), typeof(CanvasGroup), typeof(UIAnimations));
            go.SetActive(false);
            // A null canvas group is allowed; one test uses it to check focus without a group.
            var view = (UIScreenView)Set(go.AddComponent<UIScreenView>(), ("m_Id", id), ("m_LayerId", layer), ("m_CanvasGroup", group ? go.GetComponent<CanvasGroup>() : null), ("m_Animations", go.GetComponent<UIAnimations>()));
            // With no names given, the screen gets one button called id + "Button".
            foreach (var name in buttons.DefaultIfEmpty(id + "Button"))
            {
                Create(name, typeof(RectTransform), typeof(UISelectable), typeof(UIClickable), typeof(UIComponent), typeof(LocalisedText)).transform.SetParent(go.transform);
            }
            // Activating last means the view wakes with all its fields and children already set.
            go.SetActive(true);
            return view;
        }

        /// <summary>Sets serialised fields as loading does.</summary>
        private static object Set(object target, params (string, object)[] fields)
        {
            foreach (var (field, value) in fields)
            {
                Player.SetField(target, field, value);
            }
            return target;
        }

        /// <summary>
        /// Children are the buttons in the order Screen created them.
        /// </summary>
        private static GameObject Button(Component view, int index = 0) => view.transform.GetChild(index).gameObject;

        [Fact]
        public void ModalOnAHigherLayerTakesFocusAndClosingItReturnsIt()
        {
            var a = Screen("A", 0);
            var b = Screen("B", 0);
            var m = Screen("M", 1);
            var labels = new[] { Create("Label", typeof(TextMeshProUGUI)).GetComponent<TMP_Text>() };
            // The monitor gets one label and page 0, so its text can be read back below.
            var monitors = Set(Add(Create("Monitors"), "Scaffold.DebugMonitors.DebugMonitorsManager"), ("m_Labels", labels), ("m_PageId", 0));
            Add(Create("Monitor"), "Scaffold.UIScreens.UIScreensDebugMonitor");
            Frames();
            ((IDebugMonitorsManager)monitors).IsVisible = true;
            // A and B share layer 0, so opening B hides A, while the modal M on layer 1 takes
            // focus.
            a.Open();
            b.Open();
            m_Screens.OpenModal("M");
            Frames(2);

            // The active screen stays B, the top of layer 0, even though the modal is focused.
            Assert.Equal((m, true, 1, b), (m_Screens.Focused, m_Screens.IsModal, m_Screens.ActiveLayerId, m_Screens.ActiveScreen));
            Assert.Equal(Button(m), Selected);
            // Distinct is applied because the same screen may be listed more than once.
            Assert.Equal(new IUIScreenView[] { b, m }, m_Screens.AllVisibleScreens.Distinct());
            Assert.Equal((false, true, false, true), (a.IsShown, b.IsShown, b.IsFocused, m.IsFocused));
            var config = new Config(0, Locations.TopLeft);
            // The layer 0 entries come first: A greyed as open but not shown, then B; the modal
            // comes last in green.
            Assert.EndsWith($"Active Layer: 1\nScreen: {config.Grey("A")}[0]\nScreen: B[0]\nModal: {config.Green("M")}[1]", labels[0].text.Trim().Replace("\r", ""));

            // Closing with no argument closes the modal, and focus and selection go back to B's
            // button.
            Assert.True(m_Screens.Close());
            Frames(2);
            Assert.Equal((b, false, null), (m_Screens.Focused, m_Screens.IsModal, m_Screens.VisibleModal));
            Assert.Equal(Button(b), Selected);
        }

        [Fact]
        public void ScreenOpensAndClosesThroughItsAnimationStatesWithItsEvents()
        {
            var view = Screen("S", 0);
            var group = view.GetComponent<CanvasGroup>();
            UIAnimEffect Fade(float alpha) => (UIAnimEffect)Set(new UIAnimEffect(), ("m_Type", UIAnimEffect.AnimTypes.Fade), ("m_Target", view.gameObject), ("m_Duration", 1f), ("m_Ease", Ease.Linear), ("m_FloatParameter", alpha));
            var states = Array.CreateInstance(typeof(UIAnimations).GetNestedType("StateData", System.Reflection.BindingFlags.NonPublic), 1);
            // The Shown state fades alpha up to 1 when applied and down to 0 when removed, each
            // over 1 s.
            states.SetValue(Set(Activator.CreateInstance(states.GetType().GetElementType()), ("m_ID", "Shown"), ("m_Apply", new[] { Fade(1f) }), ("m_Remove", new[] { Fade(0f) })), 0);
            Set(view.GetComponent<UIAnimations>(), ("m_States", states));
            Set(view, ("m_OpenOnStart", true));
            group.alpha = 0f;
            var events = new List<string>();
            foreach (var name in new[] { "Showing", "Shown", "Hiding", "Hidden", "Focused", "Unfocused" })
            {
                // Events are hooked by name through the interface so every one is logged in the
                // order it fires.
                typeof(IUIScreenView).GetEvent(name).AddEventHandler(view, new Action<IUIScreenView>(_ => events.Add(name)));
            }
            var shown = Create("ShowScreen", typeof(ShowScreen));
            // Kept inactive now and activated later, once its screen id has been set.
            shown.SetActive(false);
            Frames();
            Assert.Equal(new[] { "S" }, m_Screens.AllRegisteredScreenIds);

            // About half a second of frames has passed, so the fade is near 0.5, and the view
            // takes focus and selection while it is still coming in.
            Frames(31, 1f / 60f);
            Assert.Equal((true, true, 0.5), (view.IsTransitioningIn, view.IsFocused, Math.Round(group.alpha, 2)));
            Assert.Equal(Button(view), Selected);
            Frames(40);
            Assert.Equal((true, false, 1f), (view.IsShown, view.IsTransitioning, group.alpha));

            view.Close();
            // Seventy frames leave time for the 1 s fade out, after which the view's GameObject is
            // inactive.
            Frames(70);
            Assert.Equal((false, false, 0f), (view.IsShown, view.gameObject.activeSelf, group.alpha));
            Set(shown.GetComponent<ShowScreen>(), ("m_ScreenId", "S"));
            // Turning the ShowScreen object on reopens S.
            shown.SetActive(true);
            Frames(3);
            Assert.Equal((view, true), (m_Screens.ActiveScreen, view.IsShown));
            // The first three events logged are skipped; the rest are hide and reopen in their
            // order of firing.
            Assert.Equal("Showing Focused Shown Hiding Unfocused Hidden Showing Focused", string.Join(" ", events.Skip(3)));
        }

        [Fact]
        public void ScreenWithoutAnimationsReachesShownAndHidden()
        {
            var view = Screen("S", 0);
            // With no UIAnimations the view has to finish its transitions by itself.
            Set(view, ("m_Animations", null));
            var events = new List<string>();
            view.Shown += _ => events.Add("Shown");
            view.Hidden += _ => events.Add("Hidden");
            Frames();
            events.Clear();

            view.Open();
            Frames(2);
            Assert.Equal((true, false), (view.IsShown, view.IsTransitioning));
            view.Close();
            Frames(2);
            Assert.Equal((false, false, false), (view.IsShown, view.IsTransitioning, view.gameObject.activeSelf));
            // Start-up events were cleared, so only this open and close are counted, once each.
            Assert.Equal(new[] { "Shown", "Hidden" }, events);
        }

        [Fact]
        public void EveryLayersTopModalShowsButAHigherScreenKeepsFocus()
        {
            var top = Screen("Top", 2);
            var low = Screen("Low", 0);
            Frames();
            top.Open();
            Frames(2);
            // The modal is on layer 0, below the open layer 2 screen.
            m_Screens.OpenModal(low);
            Frames(2);

            // The low modal is shown, but the higher screen keeps focus and no modal counts as
            // visible.
            Assert.Equal((true, top, null), (low.IsShown, m_Screens.Focused, m_Screens.VisibleModal));
            Assert.Empty(m_Screens.GetOpenModalsInLayer(5));
            // An unused layer gives an empty list and an unknown id gives null, not an exception.
            Assert.Null(m_Screens.OpenModal("Nope"));
        }

        [Fact]
        public void ScreenWithoutCanvasGroupRefocusesItsLastSelectedControl()
        {
            // No canvas group and two buttons, X then Y.
            var view = Screen("A", 0, false, "X", "Y");
            var modal = Screen("M", 1);
            Frames();
            view.Open();
            Frames(2);
            Assert.Equal(Button(view), Selected);
            // Y is selected by hand, so the view must remember it rather than its first button.
            SelectionHelper.SetSelected(Button(view, 1));
            Frames();

            m_Screens.OpenModal(modal);
            Frames(2);
            modal.Close();
            Frames(2);
            // After the modal closes, focus goes back to Y, the last control selected.
            Assert.Equal(Button(view, 1), Selected);
        }

        [Fact]
        public void NoScreenIsFocusedWhileTheLoadingScreenShows()
        {
            var loading = (ILoadingScreenManager)Add(Create("Loading"), "Scaffold.Scenes.LoadingScreenManager");
            var view = Screen("A", 0);
            foreach (var o in new Component[] { view, m_System, (Component)m_Screens, (Component)loading })
            {
                // These objects must survive the scene load, or the checks afterwards would have
                // nothing to read.
                UnityEngine.Object.DontDestroyOnLoad(o.gameObject);
            }
            Frames();
            view.Open();
            Frames(2);
            // Loading an empty SceneContext brings up the loading screen.
            Services.Get<ISceneManager>().LoadContextAsync(ScriptableObject.CreateInstance<SceneContext>());
            Frames(3);
            // While loading shows, nothing is focused.
            Assert.Equal((true, null, false), (loading.IsVisible, m_Screens.Focused, view.IsFocused));
            Frames(600);
            // After the load the loading screen is hidden and the view has its focus back.
            Assert.Equal((false, view), (loading.IsVisible, m_Screens.Focused));
        }

        private (IConfirmDialogManager, UIScreenView) ConfirmDialog()
        {
            // The modal's two buttons are Yes (index 0) and No (index 1), which the manager uses
            // as confirm and cancel.
            var modal = Screen("Confirm", 1, true, "Yes", "No");
            modal.gameObject.AddComponent<LocalisedText>();
            var manager = Set(Add(Create("ConfirmDialog"), "Scaffold.UIScreens.ConfirmDialogManager"), ("m_Modal", modal), ("m_Title", modal.GetComponent<LocalisedText>()), ("m_ConfirmLabel", Button(modal).GetComponent<LocalisedText>()),
                ("m_CancelLabel", Button(modal, 1).GetComponent<LocalisedText>()), ("m_ConfirmButton", Button(modal).GetComponent<UIClickable>()), ("m_CancelButton", Button(modal, 1).GetComponent<UIClickable>()));
            Frames();
            return ((IConfirmDialogManager)manager, modal);
        }

        [Fact]
        public void ConfirmDialogOpenedTwiceShowsItsTextsAndOneConfirmLeavesNoModal()
        {
            var (dialog, modal) = ConfirmDialog();
            int confirmed = 0;
            dialog.Open("Quit?", "Yes", () => confirmed++);
            Frames(2);
            // The second open replaces the texts; a blank cancel label hides the cancel button.
            dialog.Open("Quit now?", "Sure", () => confirmed++, " ", null);
            Frames(2);

            Assert.Equal(("Quit now?", "Sure", true, false), (modal.GetComponent<LocalisedText>().ID, Button(modal).GetComponent<LocalisedText>().ID, Button(modal).activeSelf, Button(modal, 1).activeSelf));
            Assert.Equal(Button(modal), Selected);
            Player.Click(Button(modal));
            Frames(2);
            // One click confirms once and closes the modal; the first open's callback is not run a
            // second time.
            Assert.Equal((1, false), (confirmed, m_Screens.IsModal));
            Assert.Empty(m_Screens.AllOpenModals);
        }

        [Fact]
        public void ConfirmDialogOpenedTwiceInAFrameClosesAtOnce()
        {
            var (dialog, _) = ConfirmDialog();
            dialog.Open("Quit?", "Yes", null);
            // Two opens in one frame still need only one close.
            dialog.Open("Quit?", "Yes", null);
            Frames(2);
            dialog.Close();
            Frames(2);
            Assert.Empty(m_Screens.AllOpenModals);
        }

        [Fact]
        public void ConfirmDialogCancelRunsOnCancelOnce()
        {
            var (dialog, modal) = ConfirmDialog();
            int confirmed = 0, cancelled = 0;
            dialog.Open("Quit?", "Yes", () => confirmed++, "No", () => cancelled++);
            Frames(2);
            Player.Click(Button(modal, 1));
            // Two clicks in one frame, then one after the close, give only one cancel.
            Player.Click(Button(modal, 1));
            Frames(2);
            Player.Click(Button(modal, 1));

            Assert.Equal((0, 1, false), (confirmed, cancelled, m_Screens.IsModal));
        }

        [Fact]
        public void DialogsRaiseTheIndexOfTheClickedButton()
        {
            var go = Create("Dialog", typeof(RectTransform));
            go.SetActive(false);
            var buttons = new[] { "A", "B", "C", "Template", "Cancel" }.Select(n =>
            {
                var b = Create(n, typeof(RectTransform), typeof(UIClickable), typeof(UIComponent));
                b.transform.SetParent(go.transform);
                return b.GetComponent<UIComponent>();
            }).ToArray();
            // The null entry at index 1 keeps the indices of the other buttons, so C still raises
            // 2.
            var dialog = (UIDialogVM)Set(go.AddComponent<UIDialogVM>(), ("m_Buttons", new[] { buttons[0], null, buttons[2] }));
            var dynamic = (UIDynamicDialogVM)Set(go.AddComponent<UIDynamicDialogVM>(), ("m_ButtonTemplate", buttons[3]), ("m_CancelButtonTemplate", buttons[4]));
            var clicked = new List<int>();
            dialog.ButtonClicked += clicked.Add;
            // Dynamic indices are offset by 10 so the two sources can be told apart in the list.
            dynamic.ButtonClicked += i => clicked.Add(10 + i);
            go.SetActive(true);
            Frames();
            // Clones are found by their name, "Button: " plus their text.
            GameObject Clone(string text) => go.transform.Cast<Transform>().Single(t => t.name == "Button: " + text).gameObject;

            dynamic.Init("Pick", (null, "One", false), (null, "Two", false));
            // The second Init replaces the first; Back is the cancel button at index 1 and Go is
            // at index 0.
            dynamic.Init("Pick", (null, "Go", false), (null, "Back", true));
            Frames();
            Player.Click(buttons[2].gameObject);
            Player.Click(Clone("Back"));
            Player.Click(Clone("Go"));

            // C gives 2, Back gives 10 + 1 and Go gives 10 + 0, in the order clicked.
            Assert.Equal(new[] { 2, 11, 10 }, clicked);
            // The templates are only copied and stay inactive.
            Assert.False(buttons[3].gameObject.activeSelf);
            Assert.False(buttons[4].gameObject.activeSelf);
        }
    }
}
