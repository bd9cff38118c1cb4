/*
 * Tests for the basic widgets: a button, selection through SelectionHelper, directional
 * navigation, toggle groups, tab panels and scroll rects. The constructor builds an event system
 * and a canvas, and the Widget helpers place rects on the canvas or under another widget at given
 * anchored positions. Tests send input through Player (Click, Submit, Move), read the event
 * system's current selection through Selected, and assert on the order of events or the resulting
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scaffold.Bindings;
using Scaffold.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Types = Scaffold.UI.UISelectable.SelectionTypes;

namespace Scaffold.Tests
{
    public class UIWidgetsTests : PlayerTest
    {
        /// <summary>
        /// Read by Selected; one test also sets the selection through it directly, without going
        /// through SelectionHelper.
        /// </summary>
        private readonly EventSystem m_System;
        private readonly GameObject m_Canvas;

        /// <summary>
        /// The event system and canvas a UI scene holds, made once the player has started.
        /// </summary>
        public UIWidgetsTests()
        {
            m_System = Create("EventSystem", typeof(EventSystem)).GetComponent<EventSystem>();
            m_Canvas = Create("Canvas", typeof(RectTransform), typeof(Canvas));
        }

        /// <summary>
        /// A rect of 100x100 placed from its parent's centre (the canvas by default).
        /// </summary>
        private GameObject Widget(string name, float x, float y, params Type[] components) => Widget(m_Canvas, name, x, y, components);

        /// <summary>
        /// RectTransform is always added first so every widget is a rect, and it is parented before
        /// anchoredPosition is set, so the position is relative to the parent.
        /// </summary>
        private static GameObject Widget(GameObject parent, string name, float x, float y, params Type[] components)
        {
            var go = Create(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
            go.transform.SetParent(parent.transform);
            go.transform.GetRT().anchoredPosition = new Vector2(x, y);
            return go;
        }

        private GameObject Selected => m_System.currentSelectedGameObject;

        [Fact]
        public void ButtonShowsItsLabelAndClicksOnceByPointerOrSubmitWhileInteractable()
        {
            var go = Widget("Button", 0, 0, typeof(UIClickable), typeof(UIDisableable), typeof(UISelectable), typeof(TextView), typeof(UIComponent), typeof(UIButton));
            var label = Widget(go, "Label", 0, 0, typeof(TextMeshProUGUI)).GetComponent<TMP_Text>();
            Player.SetField(go.GetComponent<TextView>(), "m_Labels", new[] { new TextView.Labels { Text = label } });
            var button = go.GetComponent<UIButton>();
            Frames();
            var clicks = new List<string>();
            // The three listeners record the order in which the events fire.
            button.PointerClicked.AddListener(_ => clicks.Add("pointer"));
            button.Submitted.AddListener(_ => clicks.Add("submit"));
            button.Clicked.AddListener(_ => clicks.Add("click"));

            button.Label = "Play";
            Player.Click(go);
            // The button must be selected before Submit can reach it.
            SelectionHelper.SetSelected(go);
            Player.Submit();
            button.SetInteractable(false);
            Player.Click(go);
            Player.Submit();

            Assert.Equal("Play", label.text);
            // A pointer click fires PointerClicked, then Clicked; a submit fires Submitted, then
            // Clicked; once the button is not interactable, neither input adds anything.
            Assert.Equal(new[] { "pointer", "click", "submit", "click" }, clicks);
        }

        [Fact]
        public void SelectionHelperReportsItsCause()
        {
            var a = Widget("A", 0, 0, typeof(UISelectable)).GetComponent<UISelectable>();
            var b = Widget("B", 200, 0, typeof(UISelectable)).GetComponent<UISelectable>();
            Frames();
            var seen = new List<string>();
            a.IsSelectedChanged += (_, isSelected, type) => seen.Add($"{isSelected} {type}");

            Assert.True(SelectionHelper.SetSelected(a, Types.Initial));
            // Reselecting an object that is already selected first deselects it with cause None,
            // then selects it again with PointerEnter.
            SelectionHelper.SetSelected(a.gameObject, Types.PointerEnter, reselect: true);
            // Fails because a is still selected.
            Assert.False(SelectionHelper.SetSelected(b.gameObject, Types.None, onlyIfNoneSelected: true));
            SelectionHelper.ClearSelected();
            // Selecting through the event system directly reports cause None.
            m_System.SetSelectedGameObject(a.gameObject);
            b.IsSelectable = false;

            Assert.False(SelectionHelper.SetSelected(b, Types.Initial));
            Assert.True(a.IsSelected);
            // The last entry comes from the direct selection; the failed calls on b leave a
            // selected and add nothing.
            Assert.Equal(new[] { "True Initial", "False None", "True PointerEnter", "False None", "True None" }, seen);
        }

        [Fact]
        public void NavigationMovesTheSelectionToTheNeighbourInThatDirection()
        {
            var a = Widget("A", 0, 0, typeof(UINavigable));
            // The widgets sit 200 apart: a at the origin, the disabled one and then right along
            // +x, below along -y.
            var disabled = Widget("Disabled", 200, 0, typeof(UINavigable), typeof(UIDisableable));
            var right = Widget("Right", 400, 0, typeof(UINavigable));
            var below = Widget("Below", 0, -200, typeof(UINavigable));
            disabled.GetComponent<UIDisableable>().IsInteractable = false;
            Frames();
            var navigated = new List<string>();
            a.GetComponent<UINavigable>().RightNavigated += r => navigated.Add(r.Result?.name);

            SelectionHelper.SetSelected(a);
            Player.Move(MoveDirection.Right);
            // The non-interactable widget is skipped, so moving right from a lands on the next one
            // along.
            Assert.Equal(right, Selected);
            Player.Move(MoveDirection.Up);
            // Nothing lies above right, so the selection stays where it is.
            Assert.Equal(right, Selected);

            SelectionHelper.SetSelected(a);
            Player.Move(MoveDirection.Down);
            Assert.Equal(below, Selected);

            SelectionHelper.SetSelected(a);
            a.GetComponent<UINavigable>().UpMode = UINavigable.Modes.Explicit;
            a.GetComponent<UINavigable>().UpTarget = right.GetComponent<UISelectable>();
            Player.Move(MoveDirection.Up);
            // In Explicit mode the Up move goes to the given target, even though it is not above
            // a.
            Assert.Equal(right, Selected);
            // Only the first right move from a fired RightNavigated; the explicit Up move did not.
            Assert.Equal(new[] { "Right" }, navigated);

            // A skipped widget that links back to itself ends the search with no target.
            SelectionHelper.SetSelected(a);
            disabled.GetComponent<UINavigable>().RightMode = UINavigable.Modes.Explicit;
            disabled.GetComponent<UINavigable>().RightTarget = disabled.GetComponent<UISelectable>();
            // The move runs on a background thread joined with a five-second limit, so if the
            // search never ends the test fails instead of hanging.
            var move = new System.Threading.Thread(() => Player.Move(MoveDirection.Right)) { IsBackground = true };
            move.Start();
            Assert.True(move.Join(TimeSpan.FromSeconds(5)));
            Assert.Equal(a, Selected);
        }

        [Fact]
        public void ToggleGroupKeepsOneOnUnlessAllOffIsAllowed()
        {
            var group = Create("Group", typeof(UIToggleGroup)).GetComponent<UIToggleGroup>();
            var a = Create("A", typeof(UIToggleable)).GetComponent<UIToggleable>();
            var b = Create("B", typeof(UIToggleable)).GetComponent<UIToggleable>();
            Frames();
            // Both toggles join the group after the first frames.
            a.Group = b.Group = group;

            Player.Click(a.gameObject);
            Player.Click(b.gameObject);
            Assert.Equal((false, true, b), (a.IsToggled, b.IsToggled, group.Value));
            Player.Click(b.gameObject);
            // Clicking the only toggled member again leaves it on.
            Assert.Equal((false, true, b), (a.IsToggled, b.IsToggled, group.Value));

            Player.SetField(group, "m_AllowAllOff", true);
            Player.Click(b.gameObject);
            // Once all-off is allowed, the same click turns b off and the group's Value becomes
            // null.
            Assert.Equal((false, false, null), (a.IsToggled, b.IsToggled, group.Value));
        }

        [Fact]
        public void TabPanelShowsTheSelectedTabsPanelAndKeepsItWhenAnEarlierTabGoes()
        {
            var tabs = Create("Tabs", typeof(UITabPanel)).GetComponent<UITabPanel>();
            var toggles = Enumerable.Range(0, 3).Select(i => Create("Tab" + i, typeof(UIToggleable)).GetComponent<UIToggleable>()).ToArray();
            var panels = Enumerable.Range(0, 3).Select(i => Create("Panel" + i, typeof(UIShowable)).GetComponent<UIShowable>()).ToArray();
            Frames();
            for (int i = 0; i < 3; i++)
            {
                // The third argument is null for every tab.
                tabs.RegisterTab(toggles[i], panels[i], null);
            }

            tabs.SelectedID = 2;
            Assert.Equal(new[] { false, false, true }, panels.Select(p => p.IsShown));
            Player.Click(toggles[1].gameObject);
            // Clicking a tab shows its panel, hides the others and moves the toggled state with
            // it.
            Assert.Equal(new[] { false, true, false }, panels.Select(p => p.IsShown));
            Assert.Equal(new[] { false, true, false }, toggles.Select(t => t.IsToggled));

            tabs.UnregisterTab(0);
            // Removing tab 0 shifts the later tabs down by one, so the selected tab, formerly 1,
            // now has ID 0 and its panel stays shown.
            Assert.Equal(0, tabs.SelectedID);
            Assert.Equal(new[] { true, false }, panels.Skip(1).Select(p => p.IsShown));
        }

        /// <summary>
        /// A 200x200 scroll rect over a 1000 tall content of ten 100 tall items, scrolled to the top.
        /// </summary>
        private (UIScrollRect Scroll, RectTransform[] Items) ScrollList()
        {
            var scroll = Widget("Scroll", 0, 0, typeof(UIScrollRect));
            scroll.transform.GetRT().sizeDelta = new Vector2(200, 200);
            var content = Widget(scroll, "Content", 0, 0).transform.GetRT();
            // The content is anchored and pivoted at its top centre, so at anchoredPosition zero
            // its top edge meets the viewport's top.
            content.anchorMin = content.anchorMax = content.pivot = new Vector2(0.5f, 1f);
            content.sizeDelta = new Vector2(200, 1000);
            scroll.GetComponent<ScrollRect>().content = content;
            scroll.GetComponent<ScrollRect>().viewport = scroll.transform.GetRT();
            // Items use the default centre anchors and size, so item i is centred at 450 - 100i
            // from the content's centre: item 0 spans 400..500 (the top of the content) and item 9
            // spans -500..-400 (the bottom).
            var items = Enumerable.Range(0, 10).Select(i => Widget(content.gameObject, "Item" + i, 0, 450 - 100 * i, typeof(UISelectable)).transform.GetRT()).ToArray();
            return (scroll.GetComponent<UIScrollRect>(), items);
        }

        private static bool IsInView(UIScrollRect scroll, RectTransform item)
        {
            var view = new Vector3[4];
            var corners = new Vector3[4];
            scroll.GetRT().GetWorldCorners(view);
            item.GetWorldCorners(corners);
            // GetWorldCorners gives bottom-left at index 0 and top-right at index 2; the item
            // counts as in view when it lies vertically within the scroll rect, with 0.01 of
            // tolerance.
            return corners[0].y >= view[0].y - 0.01f && corners[2].y <= view[2].y + 0.01f;
        }

        [Fact]
        public void ScrollRectScrollsASelectedChildIntoView()
        {
            var (scroll, items) = ScrollList();
            // With zero padding, item 9 must end flush with the bottom of the view.
            Player.SetField(Add(items[9].gameObject, "Scaffold.UI.UIScrollToOnSelect"), "m_Padding", 0f);
            Frames();
            // The view starts at the top, where the normalised vertical position is 1.
            Assert.Equal(1f, scroll.VerticalNormalisedPosition, 3);

            SelectionHelper.SetSelected(items[9].GetComponent<UISelectable>(), Types.Initial);
            Frames(10);

            Assert.True(IsInView(scroll, items[9]));
            // Bringing the last item into view scrolls all the way down, to position 0.
            Assert.Equal(0f, scroll.VerticalNormalisedPosition, 3);
        }

        [Fact]
        public void EnsureVisibilityReplacesTheContentsRunningScroll()
        {
            var (scroll, items) = ScrollList();
            Frames();

            // The first call targets the last item with 1f as its third argument; after only 10
            // frames it is still running.
            scroll.EnsureVisibility(items[9], 0, 1f);
            Frames(10);
            scroll.EnsureVisibility(items[0], 0, 0.1f);
            Frames(90);

            // Item 0 ends in view, so the second call, with 0.1f, replaced the running scroll
            // toward item 9.
            Assert.True(IsInView(scroll, items[0]));
        }
    }
}
