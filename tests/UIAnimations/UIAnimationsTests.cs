/*
 * Drives UIAnimations and the components built on it through real frames and checks their effects
 * at set times. The helpers build the serialised data by reflection: Set writes fields and parses
 * enum names, Items builds arrays of the private nested data types, and Animations gives a widget
 * one state and one action that share an id. Each test then applies states, plays actions or
 * toggles activity, advances frames, and compares transforms, colours, canvas group values and
 * callback counts. Effects are linear, so every expected value in the middle of a tween is its
 * start and end values weighted by the fraction of time gone.
 */
using System;
using System.Reflection;
using DG.Tweening;
using Scaffold.UI;
using Scaffold.UI.Animations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Types = Scaffold.UI.Animations.UIAnimEffect.AnimTypes;

namespace Scaffold.Tests
{
    public class UIAnimationsTests : PlayerTest
    {
        /// <summary>
        /// Names of the serialised parameter fields; which one an effect reads depends on its type.
        /// </summary>
        private const string V = "m_Vector3Parameter", F = "m_FloatParameter", C = "m_ColourParameter", B = "m_BoolParameter";
        private readonly GameObject m_Widget;
        private int m_Done;

        public UIAnimationsTests()
        {
            // The widget gets a parent, which its effects can then rely on.
            m_Widget = Create("Widget", typeof(RectTransform), typeof(CanvasGroup), typeof(Image));
            m_Widget.transform.SetParent(Create("Parent", typeof(RectTransform)).transform);
        }

        private RectTransform Rect => (RectTransform)m_Widget.transform;

        /// <summary>
        /// Counts completion callbacks so that tests can assert each one fired exactly once or not
        /// at all.
        /// </summary>
        private void Done() => m_Done++;

        /// <summary>A linear effect with its parameter.</summary>
        private static UIAnimEffect Effect(Types type, Object target, float delay, float duration, string field, object value)
        {
            // The ease is fixed to Linear so that halfway through a duration each value is exactly
            // halfway between start and end.
            return (UIAnimEffect)Set(new UIAnimEffect(), ("m_Type", type), ("m_Target", target), ("m_Delay", delay), ("m_Duration", duration), ("m_Ease", Ease.Linear), (field, value));
        }

        /// <summary>Sets serialised fields, an enum field from its value's name.</summary>
        private static object Set(object target, params (string Name, object Value)[] fields)
        {
            foreach (var (name, value) in fields)
            {
                // A field that isn't found leaves type null, and the value is then passed on as
                // given.
                var type = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.FieldType;
                // Only a string aimed at an enum field is parsed by name, so tests can write
                // "Move" or "Sin" without the private enum types; any other value goes through as
                // it is.
                Player.SetField(target, name, type != null && type.IsEnum && value is string s ? Enum.Parse(type, s) : value);
            }
            return target;
        }

        /// <summary>An array of a private serialised type of the owner, one item per field list.</summary>
        private static Array Items(Type owner, string type, params (string, object)[][] items)
        {
            // The nested type is non-public, so it is looked up by name and each item is built
            // with Activator.
            var t = owner.GetNestedType(type, BindingFlags.NonPublic);
            var array = Array.CreateInstance(t, items.Length);
            for (int i = 0; i < items.Length; i++)
            {
                array.SetValue(Set(Activator.CreateInstance(t), items[i]), i);
            }
            return array;
        }

        private static (string, object)[] Action(string id, params UIAnimEffect[] effects) => new (string, object)[] { ("m_ID", id), ("m_Anim", effects) };

        /// <summary>Gives the object's UIAnimations (added if missing) one state and one action of the id.</summary>
        private static UIAnimations Animations(GameObject go, string id, UIAnimEffect[] apply = null, UIAnimEffect[] remove = null, UIAnimEffect[] action = null)
        {
            // Each call replaces both lists, so a second call on the same object drops the first
            // state and action.
            var animations = go.GetComponent<UIAnimations>() ?? go.AddComponent<UIAnimations>();
            Set(animations, ("m_States", Items(typeof(UIAnimations), "StateData", new (string, object)[] { ("m_ID", id), ("m_Apply", apply ?? new UIAnimEffect[0]), ("m_Remove", remove ?? new UIAnimEffect[0]) })),
                ("m_Actions", Items(typeof(UIAnimations), "ActionData", Action(id, action ?? new UIAnimEffect[0]))));
            return animations;
        }

        [Fact]
        public void State_TweensEachEffectAndCallsBackOnceAtTheLongest()
        {
            var rect = Rect;
            var group = m_Widget.GetComponent<CanvasGroup>();
            var other = Create("Other");
            var animations = Animations(m_Widget, "Open", new[]
            {
                Effect(Types.Move, m_Widget, 0f, 1f, V, new Vector3(100f, 0f, 0f)),
                Effect(Types.Rotate, m_Widget, 0f, 1f, V, new Vector3(0f, 0f, 90f)),
                Effect(Types.Scale, m_Widget, 0f, 1f, V, new Vector3(2f, 2f, 2f)),
                Effect(Types.Size, m_Widget, 0f, 1f, V, new Vector3(50f, 20f, 0f)),
                Effect(Types.Fade, m_Widget, 0.5f, 0.5f, F, 0f),
                Effect(Types.Colour, m_Widget, 0f, 1f, C, Color.red),
                Effect(Types.AnchorRect, m_Widget, 0f, 1f, "m_RectParameter", new Rect(0f, 0f, 1f, 1f)),
                Effect(Types.Interactable, m_Widget, 0.5f, 0f, B, false),
                Effect(Types.Activate, other, 0.5f, 0f, B, false),
                Effect(Types.BlocksRaycasts, m_Widget, 2f, 0f, B, false),
            });

            var image = m_Widget.GetComponent<Image>();
            string State() => $"{rect.anchoredPosition} {rect.localEulerAngles} {rect.localScale} {rect.sizeDelta} {rect.anchorMin} {rect.anchorMax} {image.color} {group.alpha} {group.interactable} {other.activeSelf} {group.blocksRaycasts} {m_Done}";

            // Times are the delays and durations above: after 0.5 s the 1 s tweens are halfway,
            // the fade (delay 0.5) has not yet begun, and the 0.5 s switches on the widget and on
            // the other object have just fired; blocksRaycasts waits for 2 s.
            animations.Apply("Open", onComplete: Done);
            Frames(2, 0.25f);
            // Halfway values: x 0 to 100 gives 50, 0 to 90 degrees gives 45, scale 1 to 2 gives
            // 1.5, size (100,100) to (50,20) gives (75,60), anchors (0.5,0.5) to (0,0) and (1,1)
            // give 0.25 and 0.75, white to red gives (1, 0.5, 0.5).
            Assert.Equal("(50.00, 0.00) (0.00, 0.00, 45.00) (1.50, 1.50, 1.50) (75.00, 60.00) (0.25, 0.25) (0.75, 0.75) RGBA(1.000, 0.500, 0.500, 1.000) 1 False False True 0", State());
            Frames(4, 0.25f);
            // At 1.5 s every 1 s tween has ended and the fade, running from 0.5 s to 1 s, has
            // reached 0; the 2 s switch and the callback are still pending.
            Assert.Equal("(100.00, 0.00) (0.00, 0.00, 90.00) (2.00, 2.00, 2.00) (50.00, 20.00) (0.00, 0.00) (1.00, 1.00) RGBA(1.000, 0.000, 0.000, 1.000) 0 False False True 0", State());
            Frames(4, 0.25f);
            // At 2.5 s the switch has fired and the single callback has come, timed by the longest
            // effect rather than once per effect.
            Assert.Equal((false, 1), (group.blocksRaycasts, m_Done));
        }

        [Fact]
        public void Replaying_KillsTheRunningSequenceAndItsCallback()
        {
            var first = 0;
            var animations = Animations(m_Widget, "Spin", action: new[] { Effect(Types.Move, m_Widget, 0f, 1f, V, new Vector3(100f, 0f, 0f)) });
            animations.PlayAction("Spin", onComplete: () => first++);
            // After 0.5 s the first play has moved x to 50.
            Frames(2, 0.25f);
            animations.PlayAction("Spin", onComplete: Done);
            Frames(2, 0.25f);
            // The replay tweens from where the first one stopped: from 50 towards 100 over 1 s, so
            // 0.5 s later x is 75.
            Assert.Equal("(75.00, 0.00)", Rect.anchoredPosition.ToString());
            Frames(10, 0.25f);
            // The killed sequence's callback never runs, and the replay's runs once.
            Assert.Equal((0, 1), (first, m_Done));
        }

        [Theory]
        [InlineData("")]
        [InlineData(" ")]
        [InlineData("Missing")]
        public void BlankOrUnknownID_StillCallsBack(string id)
        {
            var animations = Animations(m_Widget, "Open", new[] { Effect(Types.Fade, m_Widget, 0f, 1f, F, 0f) });
            // With no frames advanced, all three calls must still have called back at once, and
            // the showable counts as fully shown.
            animations.SetState(id, true, false, Done);
            animations.PlayAction(id, false, Done);
            var showable = m_Widget.AddComponent<UIShowable>();
            Player.SetField(showable, "m_ShowAnimID", id);
            showable.Show(onComplete: Done);
            Assert.Equal((3, true), (m_Done, showable.IsFullyShown));
        }

        [Fact]
        public void DefaultStates_LetASelectableBeSelected()
        {
            Create("Events", typeof(EventSystem));
            // No states are configured, which is the default case under test.
            m_Widget.AddComponent<UIAnimations>();
            var selectable = m_Widget.AddComponent<UISelectable>();
            Frames();

            SelectionHelper.SetSelected(m_Widget);
            Assert.True(selectable.IsSelected);
        }

        [Fact]
        public void ColourSlot_TweensAGraphicOverItsDurationAndNamesItself()
        {
            var image = m_Widget.GetComponent<Image>();
            // Duration is delay plus tween length: 0.5 + 1 = 1.5 s, and ToString names the target
            // object, the slot, the colour and the length.
            var effect = Effect(Types.Colour0, image, 0.5f, 1f, C, Color.red);
            Assert.Equal((1.5f, "[Widget]: Colour0 to RGBA(1.000, 0.000, 0.000, 1.000) over 1s"), (effect.Duration, effect.ToString()));
            Animations(m_Widget, "Open", new[] { effect }).Apply("Open", onComplete: Done);
            // At 1 s the tween is 0.5 s into its 1 s, so the colour is halfway from white to red.
            Frames(4, 0.25f);
            Assert.Equal(("RGBA(1.000, 0.500, 0.500, 1.000)", 0), (image.color.ToString(), m_Done));
            Frames(2, 0.25f);
            Assert.Equal((Color.red, 1), (image.color, m_Done));

            // An object with a Graphic and no colourable has its Graphic coloured.
            Effect(Types.Colour0, m_Widget, 0f, 0f, C, Color.blue).Play(null, null);
            Assert.Equal(Color.blue, image.color);
        }

        [Fact]
        public void AnimationShowableAndSelectEffects_ActOnTheTargetObject()
        {
            Create("Events", typeof(EventSystem));
            var other = Create("Other", typeof(CanvasGroup));
            var showable = other.AddComponent<UIShowable>();
            // The other object's Shown state scales it and its Shown action fades it, so both show
            // that the Animation effect ran the named id.
            Animations(other, "Shown", new[] { Effect(Types.Scale, other, 0f, 0f, V, new Vector3(2f, 2f, 2f)) }, action: new[] { Effect(Types.Fade, other, 0f, 0f, F, 0.5f) });
            Animations(m_Widget, "Go", action: new[]
            {
                Effect(Types.Animation, other, 0f, 0f, "m_StringParameter", "Shown"),
                Effect(Types.Showable, other, 0f, 0f, B, true),
                Effect(Types.Select, other, 0f, 0f, B, true),
            }).PlayAction("Go", true);
            Frames(2);
            // Alpha 0.5 comes from the action and scale 2 from the state, both played on the other
            // object.
            Assert.Equal((0.5f, true, "(2.00, 2.00, 2.00)"), (other.GetComponent<CanvasGroup>().alpha, showable.IsFullyShown, other.transform.localScale.ToString()));
            Assert.Equal(other, EventSystem.current.currentSelectedGameObject);
        }

        [Fact]
        public void Showable_ShowsOverItsEffectsDurationCallsBackOnceAndHidesOnDisable()
        {
            var group = m_Widget.GetComponent<CanvasGroup>();
            // "Hidden" is parsed as the enum value to take when the component is disabled.
            var showable = (UIShowable)Set(m_Widget.AddComponent<UIShowable>(), ("m_OnDisableAction", "Hidden"));
            Animations(m_Widget, "Shown", new[] { Effect(Types.Fade, m_Widget, 0f, 1f, F, 1f) }, new[] { Effect(Types.Fade, m_Widget, 0f, 1f, F, 0f) });
            // Hiding instantly applies the remove effect at once: alpha 0 without frames.
            showable.Hide(true);
            Assert.Equal((0f, true), (group.alpha, showable.IsFullyHidden));

            showable.Show(onComplete: Done);
            Frames(2, 0.25f);
            // 0.5 s into the 1 s fade the alpha is 0.5 and the callback has not run.
            Assert.Equal((0.5f, true, 0), (group.alpha, showable.IsTransitioning, m_Done));
            Frames(6, 0.25f);
            // At 2 s the show is over and the callback has run once.
            Assert.Equal((1f, true, 1), (group.alpha, showable.IsFullyShown, m_Done));
            m_Widget.SetActive(false);
            // Deactivating hides at once, with no frames advanced.
            Assert.Equal((0f, true), (group.alpha, showable.IsFullyHidden));
        }

        [Fact]
        public void Trigger_PlaysItsActionsOnEnableStartAndDisable()
        {
            // The widget stays inactive until the trigger is added, so its OnEnable and Start come
            // after the actions exist.
            m_Widget.SetActive(false);
            Set(m_Widget.AddComponent<UIAnimations>(), ("m_Actions", Items(typeof(UIAnimations), "ActionData", Action("OnEnable", Effect(Types.Scale, m_Widget, 0f, 0f, V, new Vector3(2f, 2f, 2f))),
                Action("Start", Effect(Types.Colour, m_Widget, 0f, 0f, C, Color.red)), Action("OnDisabled", Effect(Types.Fade, m_Widget, 0f, 0f, F, 0f)))));
            m_Widget.AddComponent<UIAnimationTrigger>();
            m_Widget.SetActive(true);
            Frames(2);
            Assert.Equal(("(2.00, 2.00, 2.00)", Color.red), (m_Widget.transform.localScale.ToString(), m_Widget.GetComponent<Image>().color));
            m_Widget.SetActive(false);
            Frames(2);
            // Alpha 0 shows that the OnDisabled action ran when the widget was deactivated.
            Assert.Equal(0f, m_Widget.GetComponent<CanvasGroup>().alpha);
        }

        [Fact]
        public void ColourAnimations_TintByPriority()
        {
            Create("Events", typeof(EventSystem));
            // The widget is deactivated so the colour component is set up before it wakes.
            m_Widget.SetActive(false);
            var image = m_Widget.GetComponent<Image>();
            var disableable = m_Widget.AddComponent<UIDisableable>();
            m_Widget.AddComponent<UISelectable>();
            Set(m_Widget.AddComponent<UIColourAnimations>(), ("m_Image", image));
            m_Widget.SetActive(true);
            var tints = new Color[4];
            // Each step adds a state on top of the ones before: hover, then selected, then
            // pressed, then not interactable.
            Action[] steps = { () => Player.PointerEnter(m_Widget), () => SelectionHelper.SetSelected(m_Widget), Player.PointerDown, () => disableable.IsInteractable = false };
            for (int i = 0; i < steps.Length; i++)
            {
                steps[i]();
                Frames(2, 0.25f);
                tints[i] = image.canvasRenderer.GetColor();
            }
            // Each tint is that of the highest state held, so it changes at every step even though
            // earlier states stay on.
            Assert.Equal(new[] { Color.cyan, Color.blue, Color.red, Color.gray }, tints);
        }

        [Fact]
        public void Disableable_AppliesItsDisabledStateWhileNotInteractable()
        {
            var group = m_Widget.GetComponent<CanvasGroup>();
            Animations(m_Widget, "Disabled", new[] { Effect(Types.Fade, m_Widget, 0f, 0f, F, 0.5f) }, new[] { Effect(Types.Fade, m_Widget, 0f, 0f, F, 1f) });
            var disableable = m_Widget.AddComponent<UIDisableable>();
            disableable.SetInteractable(false);
            Frames(2);
            var disabled = group.alpha;
            disableable.SetInteractable(true);
            Frames(2);
            // Not interactable applies the Disabled state (alpha 0.5); becoming interactable
            // removes it and restores alpha 1.
            Assert.Equal((0.5f, 1f), (disabled, group.alpha));
        }

        [Fact]
        public void InputSchemeAnimations_WithNoInputManagerRemoveEveryDeviceStateAtOnce()
        {
            // The remove effect has a 1 s delay and a 1 s duration.
            Animations(m_Widget, "Input.Pointer", remove: new[] { Effect(Types.Fade, m_Widget, 1f, 1f, F, 0f) });
            m_Widget.AddComponent<UIInputSchemeAnimations>();
            Frames();
            // Alpha is 0 after a single frame, so the delay and duration were skipped.
            Assert.Equal(0f, m_Widget.GetComponent<CanvasGroup>().alpha);
        }

        [Fact]
        public void Looped_MovesOnItsWaveAndRestoresOnDisable()
        {
            m_Widget.SetActive(false);
            Set(m_Widget.AddComponent<UILoopedAnimations>(), ("m_RestoreOnDisable", true), ("m_Animations", Items(typeof(UILoopedAnimations), "AnimData", new (string, object)[]
                { ("m_Target", m_Widget.transform), ("m_Type", "Move"), ("m_Function", "Sin"), ("m_Min", 0f), ("m_Max", 10f), ("m_TimeFactor", Mathf.PI / 2f), ("m_Axes", "X") })));
            m_Widget.SetActive(true);
            Frames(4, 0.25f);
            Assert.Equal(10f, Rect.anchoredPosition.x, 3);
            m_Widget.SetActive(false);
            // Disabling sets x to 5 at once, with no frames advanced.
            Assert.Equal(5f, Rect.anchoredPosition.x, 3);
        }

        [Fact]
        public void Pulse_FadesAndGrowsOverEachPeriodOfRealTime()
        {
            var image = m_Widget.GetComponent<Image>();
            Set(m_Widget.AddComponent<UIPulseAnimation>(), ("m_Image", image));
            // Game time is frozen, yet the pulse still runs, so it must be driven by real time.
            Time.timeScale = 0f;
            Frames(4, 0.25f);
            // After 1 s of real time the alpha is 0.25 and the scale 1.5625.
            Assert.Equal((0.25f, 1.5625f), (image.color.a, image.transform.localScale.x));
        }
    }
}
