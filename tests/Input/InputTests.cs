/*
 * Tests the input manager and the input UI on an input asset built in code. The constructor
 * creates action maps, layers and three control schemes and writes them into a settings object
 * through private fields. Only then does it activate the object carrying InputManager, so the
 * manager wakes with those settings. Tests press simulated keys and gamepad buttons and step
 * frames to observe scheme switching, binding labels, map enabling by layers and blocks, and
 * rebinding. They also cover cursor state, console reports, prompt and binding views, haptics, and
 * the layouts and processors registered at start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Scaffold.Bindings;
using Scaffold.Console;
using Scaffold.Haptics;
using Scaffold.Input;
using Scaffold.Input.Processors;
using Scaffold.InputUI;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.UI;
using Xunit;

namespace Scaffold.Tests
{
    public class InputTests : PlayerTest
    {
        private readonly InputActionAsset m_Asset;
        private readonly InputActionMap m_Schemes, m_Gameplay, m_Menu;
        private readonly InputAction m_Jump, m_Use, m_Move;
        private readonly InputActionLayer m_GameplayLayer, m_MenuLayer;
        private readonly GameObject m_Globals;
        private readonly IInputManager m_Input;

        /// <summary>
        /// Keyboard-and-mouse (group KBM) and gamepad (group Pad) schemes switched to by their
        /// actions, a touch scheme with none; a gameplay layer below a menu layer that also holds
        /// an unset map.
        /// </summary>
        public InputTests()
        {
            m_Globals = Create("Globals", typeof(CVarManager), typeof(ConsoleManager));
            m_Asset = ScriptableObject.CreateInstance<InputActionAsset>();
            // Schemes holds the actions that switch scheme. It is in no layer, and the layer test
            // shows it enabled alongside whichever layer is on.
            m_Schemes = m_Asset.AddActionMap("Schemes");
            m_Gameplay = m_Asset.AddActionMap("Gameplay");
            m_Jump = m_Gameplay.AddAction("Jump");
            m_Jump.AddBinding("<Keyboard>/space", "KBM");
            m_Jump.AddBinding("<Gamepad>/buttonSouth", "Pad");
            // The 0.5 s hold is what the prompt test's progress fill tracks.
            m_Use = m_Gameplay.AddAction("Use", interactions: "Hold(duration=0.5)");
            m_Use.AddBinding("<Keyboard>/e", "KBM");
            m_Move = m_Gameplay.AddAction("Move");
            // The composite has only Up on W and Down on S, both in the KBM group.
            m_Move.AddCompositeBinding("2DVector").With("Up", "<Keyboard>/w", "KBM").With("Down", "<Keyboard>/s", "KBM");
            m_Menu = m_Asset.AddActionMap("Menu");
            m_Menu.AddAction("Back", "<Keyboard>/escape");
            m_GameplayLayer = Layer("GameplayLayer", m_Gameplay);
            m_MenuLayer = Layer("MenuLayer", m_Menu, null);

            var settings = ScriptableObject.CreateInstance(typeof(Services).Assembly.GetType("Scaffold.Input.InputManagerSettings"));
            Set(settings, ("m_ActionAssets", new List<InputActionAsset> { m_Asset }), ("m_Layers", new List<InputActionLayer> { m_GameplayLayer, m_MenuLayer }),
                ("m_MouseAndKeyboardScheme", Scheme(settings, "Keyboard&Mouse", "KBM", "<Keyboard>/space", "<Keyboard>", "<Mouse>")),
                ("m_GamepadScheme", Scheme(settings, "Gamepad", "Pad", "<Gamepad>/buttonSouth", "<Gamepad>")), ("m_TouchScheme", Scheme(settings, "Touch", "Touch", null, "<Touchscreen>")));
            var input = Create("Input");
            // The object is inactive while InputManager is added and given its settings, so those
            // settings are in place before it wakes.
            input.SetActive(false);
            Player.SetField(Add(input, "Scaffold.Input.InputManager"), "m_Settings", settings);
            input.SetActive(true);
            m_Input = Services.Get<IInputManager>();
            Frames();
        }

        private static InputActionLayer Layer(string name, params InputActionMap[] maps)
        {
            // Each map is wrapped in an InputActionMapRef, a null map included.
            var layer = Set(ScriptableObject.CreateInstance<InputActionLayer>(), ("m_ActionMaps", maps.Select(m => new InputActionMapRef(m)).ToList()));
            layer.name = name;
            return layer;
        }

        private object Scheme(ScriptableObject settings, string name, string group, string switchBinding, params string[] devices)
        {
            // Each device path becomes a requirement of the scheme, and the group names the
            // bindings that belong to it.
            var scheme = new InputControlScheme(name, devices.Select(d => new InputControlScheme.DeviceRequirement { controlPath = d }), group);
            // A SchemeInfo entry is created by reflection. If a switch binding is given, a switch
            // action of the scheme's name is added to Schemes; otherwise the ref holds null.
            return Set(Activator.CreateInstance(settings.GetType().GetNestedType("SchemeInfo")), ("m_IsSupported", true), ("m_InputScheme", new InputSchemeRef(scheme)),
                ("m_InputAction", new InputActionRef(switchBinding == null ? null : m_Schemes.AddAction(name, switchBinding))));
        }

        /// <summary>
        /// A component on its own object, its fields set before it wakes.
        /// </summary>
        private static T Make<T>(params (string Field, object Value)[] fields) where T : Component
        {
            var go = Create(typeof(T).Name);
            go.SetActive(false);
            var component = Set(go.AddComponent<T>(), fields);
            go.SetActive(true);
            return component;
        }

        private static T Set<T>(T target, params (string Field, object Value)[] fields)
        {
            Array.ForEach(fields, f => Player.SetField(target, f.Field, f.Value));
            return target;
        }

        /// <summary>
        /// The order is Schemes, Gameplay, Menu, which the expected arrays follow.
        /// </summary>
        private bool[] Enabled => new[] { m_Schemes, m_Gameplay, m_Menu }.Select(m => m.enabled).ToArray();

        [Fact]
        public void GamepadButton_SwitchesSchemeAndBindingMask()
        {
            var changes = new List<Schemes>();
            m_Input.SchemeChanged += changes.Add;
            Assert.Equal(Schemes.KeyboardAndMouse, m_Input.Scheme);
            // The manager starts in keyboard and mouse, so Jump shows its KBM binding.
            Assert.Equal("Space", m_Input.GetBindingInfo(new InputActionRef(m_Jump)).GetPart(0).Label);

            // Pressing South fires the gamepad switch action. The scheme changes once, and the
            // asset's mask is narrowed to the Pad group, so Jump now reports its gamepad binding.
            Player.Press(GamepadButton.South);
            Frames();
            Assert.Equal(new[] { Schemes.Gamepad }, changes);
            Assert.Equal("Pad", m_Asset.bindingMask.Value.groups);
            var part = m_Input.GetBindingInfo(new InputActionRef(m_Jump)).GetPart(0);
            Assert.Equal(("Gamepad", "buttonSouth", "Button South"), (part.Device, part.Path, part.Label));
        }

        [Fact]
        public void CompositeBinding_GivesItsPartsOrTheNamedOne()
        {
            var move = new InputActionRef(m_Move);
            var info = m_Input.GetBindingInfo(move);
            // Without a part name, the composite lists its parts in order. A part name matches
            // regardless of case, and its index counts bindings: 0 is the composite, 1 is Up and 2
            // is Down.
            Assert.Equal(new[] { "W", "S" }, Enumerable.Range(0, info.NumParts).Select(i => info.GetPart(i).Label));
            Assert.Equal("S", m_Input.GetBindingInfo(move, "down").GetPart(0).Label);
            Assert.Equal(2, m_Input.GetBindingPartIndex(move, "DOWN"));
        }

        [Fact]
        public void HigherLayer_EnablesOnlyItsMapsAndTheGlobals_NoneWhileDisabled()
        {
            var layers = new List<InputActionLayer>();
            m_Input.LayerChanged += layers.Add;
            // Menu registers first, yet it is the one enabled, so the stacking follows the
            // settings order, where Menu comes after Gameplay.
            var menu = Make<RegisterInputActionLayer>(("m_Layer", m_MenuLayer));
            Make<RegisterInputActionLayer>(("m_Layer", m_GameplayLayer));
            Frames();
            Assert.Equal(new[] { true, false, true }, Enabled);
            // Disabling the component unregisters its layer, Gameplay becomes the top layer, and
            // LayerChanged has reported each top layer in turn.
            menu.enabled = false;
            Frames();
            Assert.Equal(new[] { m_MenuLayer, m_GameplayLayer }, layers);
            Assert.Equal(new[] { true, true, false }, Enabled);
            // SetEnabled(false) turns off every map, the scheme map too, and takes effect without
            // a frame.
            m_Input.SetEnabled(false);
            Assert.Equal(new[] { false, false, false }, Enabled);
        }

        [Fact]
        public void Block_DisablesMapUntilOwnerUnregisters()
        {
            m_Input.RegisterLayer(m_Globals, m_GameplayLayer);
            // The list also holds a default ref, which the block passes over; Gameplay stays off
            // while this component is its only block owner.
            var block = Make<RegisterInputActionMapBlocks>(("m_ActionMaps", new List<InputActionMapRef> { new InputActionMapRef(m_Gameplay), default }));
            Frames();
            Assert.False(m_Gameplay.enabled);
            Assert.Equal(new UnityEngine.Object[] { block }, m_Input.GetActionMapBlockOwners(m_Gameplay));
            block.enabled = false;
            Frames();
            Assert.True(m_Gameplay.enabled);
        }

        [Fact]
        public void Rebind_CompletesOnNextActuatedControl_EscapeCancels()
        {
            m_Input.RegisterLayer(m_Globals, m_GameplayLayer);
            var jump = new InputActionRef(m_Jump);
            var events = new List<string>();
            m_Input.RebindStarted += a => events.Add("started " + a.Name);
            m_Input.RebindCancelled += a => events.Add("cancelled");
            m_Input.RebindComplete += a => events.Add("complete " + a.Name);
            Frames();
            // A rebind that starts returns true and keeps the action's map disabled until it ends;
            // Escape cancels it.
            Assert.True(m_Input.PerformRebind(jump) && m_Input.IsRebinding && !m_Gameplay.enabled);
            Player.Press(Key.Escape);
            Frames();
            Assert.False(m_Input.IsRebinding);

            m_Input.PerformRebind(jump);
            Player.Press(Key.K);
            Frames(10);
            Assert.Equal(new[] { "started Jump", "cancelled", "started Jump", "complete Jump" }, events);
            // The next key pressed, K, becomes Jump's binding.
            Assert.Equal("K", m_Input.GetBindingInfo(jump).GetPart(0).Label);
            int performed = 0;
            m_Jump.performed += _ => performed++;
            Player.Release(Key.K);
            Frames();
            Player.Press(Key.K);
            Frames();
            // The handler is added after the rebind, and one release and press of K fires Jump
            // exactly once.
            Assert.Equal(1, performed);
        }

        [Fact]
        public void MouseVisibility_FollowsOwnersAndTheirLayer()
        {
            // An owner with no layer hides and locks the cursor at once. The owner tied to
            // MenuLayer takes effect only once that layer is registered and the hiding owner is
            // disabled.
            var hidden = Make<SetMouseVisibility>(("m_IsVisible", false));
            Make<SetMouseVisibility>(("m_IsVisible", true), ("m_Layer", m_MenuLayer));
            Frames();
            Assert.Equal((false, CursorLockMode.Locked), (Cursor.visible, Cursor.lockState));
            m_Input.RegisterLayer(m_Globals, m_MenuLayer);
            hidden.enabled = false;
            Frames();
            Assert.Equal((true, CursorLockMode.None), (Cursor.visible, Cursor.lockState));
        }

        [Fact]
        public void InputCommand_ReportsSchemesAndLayers()
        {
            m_Input.RegisterLayer(m_Globals, m_GameplayLayer);
            Frames();
            var status = Run("input status");
            // The count comes first, and the current scheme and the active layer are shown in
            // green.
            Assert.Contains("Input Schemes: <color=white>3</color>\n- <color=green>KeyboardAndMouse</color>\n- Gamepad\n- Touch", status);
            Assert.Contains("- <color=green>GameplayLayer</color>\n- MenuLayer", status);
            Assert.Contains("Invalid parameters", Run("input layers x"));
        }

        [Fact]
        public void ManagerWithoutSettings_SurvivesConsoleOpening_StatusSaysSo()
        {
            // The configured manager is destroyed and replaced by one with no settings at all.
            UnityEngine.Object.Destroy(((Component)m_Input).gameObject);
            Frames();
            var input = (IInputManager)Add(Create("Input"), "Scaffold.Input.InputManager");
            Frames();
            // What the console does as it opens.
            input.SetEnabled(false);
            // Without settings, status says so instead of listing schemes and layers.
            Assert.Contains("No input manager settings", Run("input status"));
        }

        [Fact]
        public void Prompt_ShowsBindingIconWithHoldAndPressedStates_GoesOnRemove()
        {
            // The normal sprite is 32 wide, which the prompt's preferred width is checked against.
            Sprite normal = Sprite.Create(null, new Rect(0, 0, 32, 32), Vector2.zero), pressed = Sprite.Create(null, default, default);
            var icons = ScriptableObject.CreateInstance<KeyboardIcons>();
            var field = typeof(KeyboardIcons).GetField("m_AlphaKeys", BindingFlags.Instance | BindingFlags.NonPublic);
            var keys = field.GetValue(icons);
            // The E entry is changed on a copy and stored back into the alpha-key group, which is
            // then written back into the icons.
            Player.SetField(keys, "m_E", Set(keys.GetType().GetField("m_E").GetValue(keys), ("m_Normal", normal), ("m_Pressed", pressed)));
            field.SetValue(icons, keys);
            var ui = Create("UI");
            // The UI object is inactive while its themes and prompt manager are set up, and is
            // then activated.
            ui.SetActive(false);
            Player.SetField(Add(ui, "Scaffold.InputUI.InputUIManager"), "m_Themes", new[] { Set(ScriptableObject.CreateInstance<InputIconPack>(), ("m_Keyboard", icons)) });
            var prompts = ui.AddComponent<InputPromptManager>();
            ui.SetActive(true);

            var view = Create("Prompts", typeof(InputPromptsView));
            // The view stays inactive while the Use prompt and its binding-part template are built
            // beneath it.
            view.SetActive(false);
            var vm = Create("Use", typeof(TextMeshProUGUI), typeof(TextView));
            vm.transform.SetParent(view.transform);
            var label = Set(vm.GetComponent<TextView>(), ("m_Labels", new[] { new TextView.Labels { Text = vm.GetComponent<TMP_Text>() } }));
            var part = Create("Part", typeof(Image));
            part.transform.SetParent(vm.transform);
            var progress = Create("Progress", typeof(Image));
            progress.transform.SetParent(part.transform);
            var partVM = Set(part.AddComponent<InputBindingPartVM>(), ("m_BindingIcon", part.GetComponent<Image>()), ("m_HoldProgress", progress.GetComponent<Image>()));
            Set(vm.AddComponent<InputActionVM>(), ("m_Action", new InputActionRef(m_Use)), ("m_LabelText", label), ("m_PartTemplate", partVM));
            view.SetActive(true);
            m_Input.RegisterLayer(m_Globals, m_GameplayLayer);
            Frames();
            // The prompt stays hidden until its action is added to the prompt manager.
            Assert.False(vm.activeSelf);

            prompts.Add(m_Use, m_Globals);
            Frames();
            var shown = vm.GetComponentInChildren<InputBindingPartVM>().GetComponentsInChildren<Image>();
            // The label shows the action name, and the part uses the normal E icon, sized by the
            // sprite's 32 wide rect.
            Assert.Equal(("Use", normal, 32f), (label.Text, shown[0].sprite, shown[0].preferredWidth));
            Player.Press(Key.E);
            Frames(15);
            // The second image fills with progress toward the 0.5 s hold, about halfway at this
            // point; once the hold completes it is full and the pressed sprite shows.
            Assert.InRange(shown[1].fillAmount, 0.45f, 0.55f);
            Frames(20);
            Assert.Equal((pressed, 1f), (shown[0].sprite, shown[1].fillAmount));
            prompts.Remove(m_Use, m_Globals);
            // Remove hides the prompt at once, without waiting for a frame.
            Assert.False(vm.activeSelf);
        }

        [Fact]
        public void BindingPart_ShowsANewPartOfItsAction_LetsGoOfItWhenDestroyed()
        {
            m_Input.RegisterLayer(m_Globals, m_GameplayLayer);
            Sprite up = Sprite.Create(null, default, default), down = Sprite.Create(null, default, default), downPressed = Sprite.Create(null, default, default);
            var icon = Create("Icon", typeof(Image)).GetComponent<Image>();
            var part = Make<InputBindingPartVM>(("m_BindingIcon", icon));
            var info = new UIBindingInfo(new InputActionRef(m_Move));
            part.SetContext(new UIBindingInfo.Part(info, "Up", up, up, null, false));
            part.SetContext(new UIBindingInfo.Part(info, "Down", down, downPressed, null, false));
            // A second SetContext replaces the first, so the part shows Down and its sprite.
            Assert.Equal(("Down", down), (part.Context.Label, icon.sprite));

            UnityEngine.Object.Destroy(part.gameObject);
            Frames();
            Player.Press(Key.S);
            Frames();
            // Once its object is destroyed, the part no longer reacts to S, so the pressed sprite
            // never shows.
            Assert.Same(down, icon.sprite);
        }

        [Fact]
        public void ScenePlacedPrompt_LightsPerformedIndicatorOnItsKey()
        {
            m_Input.RegisterLayer(m_Globals, m_GameplayLayer);
            var performed = Create("Performed");
            Make<InputActionVM>(("m_Action", new InputActionRef(m_Jump)), ("m_PerformedIndicator", performed));
            Frames();
            Player.Press(Key.Space);
            Frames();
            // The indicator object is activated when Jump is performed.
            Assert.True(performed.activeSelf);
        }

        [Fact]
        public void ListView_ReAddingListedActionWithLabel_ShowsIt()
        {
            m_Input.RegisterLayer(m_Globals, m_GameplayLayer);
            Frames();
            var items = Create("Items");
            var item = Create("Item", typeof(TextMeshProUGUI), typeof(TextView));
            item.transform.SetParent(items.transform);
            var label = Set(item.GetComponent<TextView>(), ("m_Labels", new[] { new TextView.Labels { Text = item.GetComponent<TMP_Text>() } }));
            var list = Make<InputActionListView>(("m_Template", Set(item.AddComponent<InputActionVM>(), ("m_LabelText", label))), ("m_Actions", new[] { new InputActionRef(m_Jump) }));
            Frames();
            // Jump is already listed from m_Actions; adding it again with a label changes the
            // shown text to "New".
            list.Add(new InputActionRef(m_Jump), "New");
            Frames();
            Assert.Equal("New", items.GetComponentInChildren<TextView>().Text);
        }

        [Fact]
        public void HapticEffect_DrivesGamepadMotorsThenStops()
        {
            var haptics = Create("Haptics", typeof(HapticsManager)).GetComponent<HapticsManager>();
            var effect = ScriptableObject.CreateInstance<HapticsEffect>();
            (effect.LowFrequency, effect.HighFrequency, effect.Duration) = (0.5f, 0.8f, 0.1f);
            int ended = 0;
            haptics.EffectEnded += _ => ended++;
            Frames();
            Run("set input_haptics_intensity 0.5");
            // The gamepad is pressed first so that a gamepad is in use when the effect plays.
            Player.Press(GamepadButton.South);
            Frames();

            Assert.True(haptics.Play(effect));
            Frames();
            Assert.Equal((0.25f, 0.4f), Player.GetMotorSpeeds());
            // The 0.1 s effect has ended within six more frames: both motors are at 0 and
            // EffectEnded fired once.
            Frames(6);
            Assert.Equal((0f, 0f, 1), (Player.GetMotorSpeeds().Low, Player.GetMotorSpeeds().High, ended));
            // With haptics switched off, Play refuses and returns false.
            Run("set input_haptics false");
            Assert.False(haptics.Play(effect));
        }

        [Fact]
        public void StadiaLayoutAndResponseRangeProcessor_AreRegisteredAtStart()
        {
            Assert.True(InputSystem.IsFirstLayoutBasedOnSecond("Stadia Controller", "Gamepad"));
            var processor = (ResponseRangeVector2)Activator.CreateInstance(InputSystem.TryGetProcessor("ResponseRangeVector2"));
            // The input is mapped to about 0.5 on y, and a value of length 1.5 comes out as zero.
            Assert.InRange(processor.Process(new Vector2(0, 0.5375f), null).y, 0.4999f, 0.5001f);
            Assert.Equal(Vector2.zero, processor.Process(new Vector2(1.5f, 0), null));
        }

        [Fact]
        public void ImageView_SetsAndReadsItsImages()
        {
            var sprite = Sprite.Create(null, default, default);
            var view = Make<ImageView>(("m_Images", new[] { Create("Icon", typeof(Image)).GetComponent<Image>() }));
            view.Icon = sprite;
            view.SetColour(Color.red);
            // Icon and SetColour act on the first image, and asking for the colour of an image
            // index that is not there gives clear.
            Assert.Equal((sprite, Color.red, Color.clear), (view.Icon, view.GetColour(), view.GetColour(1)));
        }
    }
}
