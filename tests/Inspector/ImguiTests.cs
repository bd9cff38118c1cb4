/*
 * Checks that nested GUIColourScope instances set GUI.color on entry and put back the previous
 * colour as each is disposed, innermost first.
 */
using Scaffold.Imgui;
using UnityEngine;
using Xunit;

namespace Scaffold.Tests.Inspector
{
    public class ImguiTests : PlayerTest
    {
        [Fact]
        public void ColourScopesSetAndRestoreTheColourInNestingOrder()
        {
            // Captured so the last assertion can show that leaving the outer scope restores the
            // colour from before either scope.
            var before = GUI.color;
            using (new GUIColourScope(Color.red))
            {
                using (new GUIColourScope(Color.blue))
                {
                    Assert.Equal(Color.blue, GUI.color);
                }
                Assert.Equal(Color.red, GUI.color);
            }
            Assert.Equal(before, GUI.color);
        }
    }
}
