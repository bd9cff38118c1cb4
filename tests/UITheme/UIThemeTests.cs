/*
 * Tests for theme-level UI components that tie widgets to console variables, commands, sound
 * effects, generated meshes, materials and colour styles. Each test builds bare objects with
 * Create or Add, writes their private serialized fields through Player.SetField, runs Frames() so
 * the components start, then drives input or changes state and asserts on the results. All tests
 * share m_Globals, which holds the cvar manager, console manager and event system, and they
 * resolve those managers through Services.
 */
using System.Linq;
using Scaffold.Audio;
using Scaffold.Console;
using Scaffold.UI;
using Scaffold.UI.CVarControls;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Scaffold.Tests
{
    public class UIThemeTests : PlayerTest
    {
        /// <summary>
        /// Hosts the managers every test relies on, and is passed as the owner of each cvar the
        /// tests register.
        /// </summary>
        private readonly GameObject m_Globals;

        public UIThemeTests()
        {
            // xUnit builds a new instance for every test, so each test gets its own managers and
            // starts with no cvars registered.
            m_Globals = Create("Globals", typeof(CVarManager), typeof(ConsoleManager), typeof(UnityEngine.EventSystems.EventSystem));
        }

        /// <summary>
        /// Fetched through Services on every use, so it returns whichever cvar manager is
        /// registered at that moment.
        /// </summary>
        private ICVarManager CVars => Services.Get<ICVarManager>();

        /// <summary>
        /// Returns the value it injects so a test can keep a handle on it, as with the label below;
        /// the explicit type argument lets null be passed as in the last step of the slider test.
        /// </summary>
        private static T Field<T>(Component component, string field, T value)
        {
            Player.SetField(component, field, value);
            return value;
        }

        [Fact]
        public void CVarSliderMovesItsFloatCVarAndFollowsASet()
        {
            // The range sets the slider's bounds: after the first frames maxValue is 2 and value
            // is the 0.5 default.
            var cvar = new FloatCVar("volume", m_Globals, "", 0.5f, new FloatRange(0f, 2f));
            CVars.Register(cvar);
            var go = Create("Slider", typeof(Slider), typeof(UISlider), typeof(UICVarSlider));
            var label = Field(go.GetComponent<UICVarSlider>(), "m_ValueLabel", Create("Value", typeof(RectTransform), typeof(TextMeshProUGUI)).GetComponent<TMP_Text>());
            Field(go.GetComponent<UICVarSlider>(), "m_Slider", go.GetComponent<UISlider>());
            Field(go.GetComponent<UICVarSlider>(), "m_CVarId", "volume");
            var slider = go.GetComponent<Slider>();
            // Lets the slider read its cvar; the asserted label shows 0.5 as "50", and later 0.25
            // as "25" and 0.75 as "75".
            Frames();
            Assert.Equal((2f, 0.5f, "50"), (slider.maxValue, slider.value, label.text));

            // The cvar is checked with no frame in between, so moving the slider writes the cvar
            // straight away.
            slider.value = 1.5f;
            Assert.Equal(1.5f, cvar.Value);
            // A change made through the console only reaches the slider and label after a frame.
            Services.Get<IConsoleManager>().Execute("set volume 0.25");
            Frames();
            Assert.Equal((0.25f, "25"), (slider.value, label.text));

            // Without its slider it still shows the value.
            Field<UISlider>(go.GetComponent<UICVarSlider>(), "m_Slider", null);
            // With m_Slider cleared to null, the label still follows the cvar.
            Services.Get<IConsoleManager>().Execute("set volume 0.75");
            Frames();
            Assert.Equal("75", label.text);
        }

        [Fact]
        public void CommandButtonClickRunsItsCommand()
        {
            var cvar = new IntCVar("x", m_Globals, "", 0);
            CVars.Register(cvar);
            var go = Create("Button", typeof(UIClickable), typeof(UIComponent), typeof(UICommandButton));
            Field(go.GetComponent<UICommandButton>(), "m_UIComponent", go.GetComponent<UIComponent>());
            // The command is console text; one click followed by a frame leaves x at 3.
            go.GetComponent<UICommandButton>().SetCommand("set x 3");
            Frames();

            Player.Click(go);
            Frames();
            Assert.Equal(3, cvar.Value);
        }

        [Fact]
        public void UIAudioClickPlaysItsEffectOnTheSfxManager()
        {
            var audio = Create("Audio");
            // Both audio managers are added by type name, and the click effect is later found
            // through ISfxManager.
            Add(audio, "Scaffold.Audio.AudioManager");
            Add(audio, "Scaffold.Audio.SfxManager");
            var effect = ScriptableObject.CreateInstance<SoundEffect>();
            // One mono clip of 100 samples at 1000 Hz, registered as a UI effect.
            effect.Init(new[] { AudioClip.Create("Click", 100, 1, 1000, false) }, SoundEffect.EffectTypes.UI);
            var go = Create("Button", typeof(UIClickable), typeof(UIComponent), typeof(UIAudio));
            Field(go.GetComponent<UIAudio>(), "m_ClickedSfx", effect);
            Frames();

            // The voice is checked with no frame after the click, so the click starts playback at
            // once.
            Player.Click(go);
            var sfx = Services.Get<ISfxManager>();
            Assert.Single(sfx.GetVoiceIds(effect));
            Assert.True(sfx.IsPlaying(sfx.GetVoiceIds(effect).Single()));
        }

        [Fact]
        public void RoundedImageBuildsShadowFillAndBorderQuadsAndRebuildsOnChange()
        {
            var image = Create("Image", typeof(RectTransform), typeof(UIRoundedImage)).GetComponent<UIRoundedImage>();
            image.EnableShadow = true;
            Frames();
            var mesh = image.canvasRenderer.GetMesh();
            // Three quads of four vertices on the default 100 by 100 rect: the shadow is first, so
            // vertex 0 is the bottom-left corner moved down by 10 to (-50, -60), and vertex 5
            // belongs to the second quad at the unshifted top-left (-50, 50).
            Assert.Equal(12, mesh.vertices.Length);
            Assert.Equal(new Vector3(-50f, -60f), mesh.vertices[0]);
            Assert.Equal(new Vector3(-50f, 50f), mesh.vertices[5]);
            // Taking every fourth colour gives one colour per quad: shadow (half-alpha black),
            // fill (white), border (opaque black).
            Assert.Equal(new Color32[] { new Color32(0, 0, 0, 128), Color.white, new Color32(0, 0, 0, 255) }, mesh.colors32.Where((_, i) => i % 4 == 0));

            image.color = Color.red;
            // A clear fill colour drops the fill quad, leaving only the shadow and border colours
            // after the rebuild.
            image.FillColour = Color.clear;
            Frames();
            mesh = image.canvasRenderer.GetMesh();
            Assert.Equal(new Color32[] { new Color32(0, 0, 0, 128), new Color32(0, 0, 0, 255) }, mesh.colors32.Where((_, i) => i % 4 == 0));
        }

        [Fact]
        public void RoundedImageRebuildsWhenOnlyItsFillAmountChanges()
        {
            var image = Create("Image", typeof(RectTransform), typeof(UIRoundedImage)).GetComponent<UIRoundedImage>();
            image.FillStyle = UIRoundedImage.FillStyles.HorizontalForward;
            Frames();

            // With horizontal forward fill on the 100-wide rect, a fill of 0.25 puts the right
            // edge at -50 + 100 × 0.25 = -25, so vertex 2 is (-25, 50).
            image.FillAmount = 0.25f;
            Frames();
            Assert.Equal(new Vector3(-25f, 50f), image.canvasRenderer.GetMesh().vertices[2]);
        }

        [Fact]
        public void InverseMaskHandsItsStencilMaterialToTheRenderer()
        {
            var mask = Create("Mask", typeof(RectTransform), typeof(UIInverseMask)).GetComponent<UIInverseMask>();
            Frames();

            Assert.NotNull(mask.canvasRenderer.GetMaterial());
            // The renderer gets a material distinct from the mask's own material.
            Assert.NotSame(mask.material, mask.canvasRenderer.GetMaterial());
            // Repeated reads of materialForRendering return the same instance.
            Assert.Same(mask.materialForRendering, mask.materialForRendering);
        }

        [Fact]
        public void CanvasGroupTintGivesEachImageItsOwnMaterial()
        {
            // The default material of a plain Image, assigned to both tinted images so the test
            // can show it gets replaced.
            var shared = Create("Shared", typeof(RectTransform), typeof(Image)).GetComponent<Image>().material;
            var images = new Image[2];
            for (int i = 0; i < images.Length; i++)
            {
                var go = Create("Tinted", typeof(RectTransform), typeof(CanvasGroup), typeof(Image));
                var tint = Add(go, "Scaffold.UI.UICanvasGroupToTintParameters");
                Field(tint, "m_CanvasGroup", go.GetComponent<CanvasGroup>());
                // The Image stored in m_Graphics is also kept for the assertions below.
                images[i] = Field(tint, "m_Graphics", go.GetComponent<Image>());
                images[i].material = shared;
            }
            Frames();

            // After one frame each image has its own material, and neither is the shared one.
            Assert.NotSame(shared, images[0].material);
            Assert.NotSame(images[0].material, images[1].material);
        }

        [Fact]
        public void StyleChangesReachOnlyTheirAppliers()
        {
            var style = ScriptableObject.CreateInstance<ColourStyle>();
            var other = ScriptableObject.CreateInstance<ColourStyle>();
            var image = Create("Image", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
            // The applier is added by type name and wired to the style, the image, the Dark
            // variant and no alpha.
            var applier = Add(image.gameObject, "Scaffold.UI.ColourStyleApplier");
            Field(applier, "m_Style", style);
            Field(applier, "m_Graphic", (Graphic)image);
            Field(applier, "m_Variant", ColourStyle.Variants.Dark);
            Field(applier, "m_ApplyAlpha", false);
            Player.SetField(style, "m_Dark", Color.red);
            Player.SetField(other, "m_Dark", Color.blue);

            // Notifying a style the applier does not use leaves the image at its default white.
            other.NotifyChanged();
            Assert.Equal(Color.white, image.color);
            // Notifying its own style pushes the style's dark red onto the image at once, with no
            // frame needed.
            style.NotifyChanged();
            Assert.Equal(new Color(1f, 0f, 0f, 1f), image.color);

            var gradient = ScriptableObject.CreateInstance<GradientStyle>();
            Player.SetField(gradient, "m_TopLeft", Color.green);
            var effect = image.gameObject.AddComponent<UIGradientEffect>();
            var gradientApplier = image.gameObject.AddComponent<GradientStyleApplier>();
            // The gradient applier drives the effect on the same image; the asserted values are
            // the four vertex colours of the mesh after a frame.
            gradientApplier.Target = effect;
            gradientApplier.SetStyle(gradient);
            Frames();
            Assert.Equal(new Color32[] { Color.clear, new Color32(0, 0, 0, 255), Color.clear, Color.clear }, image.canvasRenderer.GetMesh().colors32);
        }

        [Fact]
        public void CVarStepperStepsTheIntCVarsRangeAndWritesBack()
        {
            // The range is 2..4 and the value starts at 2.
            var cvar = new IntCVar("n", m_Globals, "", 2, new IntRange(2, 4));
            CVars.Register(cvar);
            var go = Create("Stepper", typeof(UIComponent), typeof(UIStepper), typeof(UICVarStepper));
            Field(go.GetComponent<UICVarStepper>(), "m_UIStepper", go.GetComponent<UIStepper>());
            Field(go.GetComponent<UICVarStepper>(), "m_CVarId", "n");
            Frames();
            // The stepper must be selected for the move events to reach it.
            SelectionHelper.SetSelected(go);

            var values = new int[3];
            for (int i = 0; i < values.Length; i++)
            {
                Player.Move(UnityEngine.EventSystems.MoveDirection.Right);
                values[i] = cvar.Value;
            }
            // Each right move steps up by one (3, then 4), and stepping past the top wraps back to
            // 2.
            Assert.Equal(new[] { 3, 4, 2 }, values);
        }

        [Fact]
        public void ColourAnimationsStartFromTheToggledOrDisabledState()
        {
            // One object is only toggled; the other is toggled and also not interactable.
            var toggled = Create("Toggled", typeof(RectTransform), typeof(Image), typeof(UIToggleable), typeof(UIColourAnimations));
            var disabled = Create("Disabled", typeof(RectTransform), typeof(Image), typeof(UIDisableable), typeof(UIToggleable), typeof(UIColourAnimations));
            Field(toggled.GetComponent<UIToggleable>(), "m_IsToggled", true);
            Field(disabled.GetComponent<UIToggleable>(), "m_IsToggled", true);
            Field(disabled.GetComponent<UIDisableable>(), "m_IsInteractable", false);
            foreach (var go in new[] { toggled, disabled })
            {
                Field(go.GetComponent<UIColourAnimations>(), "m_Image", (Graphic)go.GetComponent<Image>());
            }
            Frames();

            Assert.Equal(Color.green, toggled.GetComponent<Image>().canvasRenderer.GetColor());
            // After the first frames the toggled image is green, while the disabled-and-toggled
            // image is gray, so the disabled state outranks the toggled one.
            Assert.Equal(Color.gray, disabled.GetComponent<Image>().canvasRenderer.GetColor());
        }
    }
}
