/*
 * Checks that UITextAnimation, sitting beside a TextMeshPro text, runs its effects on the mesh
 * that is shown, while textInfo keeps the laid-out vertices to compare against. Glyphs are reached
 * in two ways: through a tag list, where only the glyphs inside a known bracketed tag move, or
 * through a global effect that reaches every glyph whatever link it is in.
 */
using System.Collections.Generic;
using System.Linq;
using Scaffold.UI;
using TMPro;
using UnityEngine;
using Xunit;

namespace Scaffold.Tests.TextAnimation
{
    public class TextAnimationTests : PlayerTest
    {
        private static (TMP_Text Text, UITextAnimation Animation) CreateText()
        {
            // Both components share one GameObject, so the animation works on this text's mesh.
            var go = Create("Text", typeof(TextMeshProUGUI), typeof(UITextAnimation));
            return (go.GetComponent<TMP_Text>(), go.GetComponent<UITextAnimation>());
        }

        [Fact]
        public void LinkTagAnimatesItsGlyphVerticesAndLeavesTheOthers()
        {
            var ripple = ScriptableObject.CreateInstance<UITextRippleEffect>();
            Player.SetField(ripple, "m_Height", 10f);
            var tag = new UITextAnimationTagList.Tag();
            Player.SetField(tag, "m_Id", "wave");
            Player.SetField(tag, "m_Effects", new List<UITextAnimationEffect> { ripple });
            var tags = new UITextAnimationTagList();
            Player.SetField(tags, "m_Tags", new List<UITextAnimationTagList.Tag> { tag });
            var (text, animation) = CreateText();
            Player.SetField(animation, "m_Tags", tags);
            // Both bracketed pairs are removed from the glyphs, which leaves five characters, but
            // only [wave] has an entry in the tag list, and the link count asserted below is 1.
            text.text = "[b]ab[/b] [wave]cd[/wave]";
            Frames(2);

            // a, b, space (no quad), c, d: quads 0-7 are a and b, 8-15 c and d.
            var info = text.textInfo;
            Assert.Equal((5, 1), (info.characterCount, info.linkCount));
            var laidOut = info.meshInfo[0].vertices;
            var shown = info.meshInfo[0].mesh.vertices;
            Assert.Equal(laidOut[..8], shown[..8]);
            // The ripple moves the four vertices of c and of d up or down and never sideways.
            Assert.All(Enumerable.Range(8, 8), v => Assert.True(shown[v].y != laidOut[v].y && shown[v].x == laidOut[v].x));

            // Once the component is disabled, the shown mesh goes back to exactly the laid-out
            // vertices.
            animation.enabled = false;
            Assert.Equal(text.textInfo.meshInfo[0].vertices, text.textInfo.meshInfo[0].mesh.vertices);
        }

        [Fact]
        public void GlobalEffectColoursEveryGlyphDespiteALinkWithNoTag()
        {
            var tint = ScriptableObject.CreateInstance<UITextColorEffect>();
            Player.SetField(tint, "m_Colour", (Color32)Color.red);
            var (text, animation) = CreateText();
            animation.AddGlobalEffect(tint);
            text.text = "<link=\"none\">ab</link>c";
            Frames(2);

            // Every vertex colour must be red, including those of a and b, which sit in a link
            // that no tag names.
            Assert.All(text.textInfo.meshInfo[0].mesh.colors32, c => Assert.Equal((Color)Color.red, (Color)c));
        }
    }
}
