/*
 * Runs commands in a game host to check that the input patch reports GUI input only while the
 * window is open and under the cursor, and that unloading removes the patch. It also checks that
 * the input blocker tracks the window's position, hides with the window, and is made again after
 * being destroyed.
 */
using UnityEngine;
using Xunit;

namespace PlanetaryResourceArchitect.Tests {
    public sealed class InputGuardTests : PluginSession {
        private const string FlagsOn = "input: onGUI=True onGUIOperate=True inScrollView=True";

        [Fact]
        public void TheGameSeesGuiInputOnlyWhileTheCursorIsOverTheOpenWindow() {
            Assert.DoesNotContain(FlagsOn, Run("move 700 400"));
            Assert.Contains(FlagsOn, Run(OpenOrClose, "move 700 400"));
            Assert.DoesNotContain(FlagsOn, Run("move 100 100"));
            // The cursor goes back over the window first, so the unload check proves onGUI is
            // False even where the patch would have set it.
            Run("move 700 400");
            Assert.Contains("unloaded: input patch gone; onGUI=False", host.Unload());
        }

        [Fact]
        public void TheBlockerFollowsTheOpenWindowAndIsRebuiltWhenDestroyed() {
            Assert.Contains("blocker: active at (0, 0) from the screen centre, 680x600", Run(OpenOrClose));
            // The blocker takes the window's position in the frame after the drag.
            Assert.Contains("blocker: active at (-620, -240)", Run("drag 700 260 -500 2000", "move 100 100"));
            Assert.Contains("blocker: hidden", Run(OpenOrClose));
            Run(OpenOrClose);
            Object.Destroy(GameObject.Find("Planetary Resource Architect - Input Blocker"));
            // With only a move, the recreated blocker keeps the position from the earlier drag.
            Assert.Contains("blocker: active at (-620, -240)", Run("move 100 100"));
        }
    }
}
