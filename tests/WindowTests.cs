/*
 * Checks the window through the host: the plug-in loads only for its game, F7 toggles a 680x600
 * window at (620, 240), and Escape or the close button shut it and switch the active tool off.
 * Tool buttons and resource cells toggle on a second click, the split slider yields whole numbers,
 * and dragging clamps the window to the screen.
 */
using DSPGAME;
using Xunit;

namespace PlanetaryResourceArchitect.Tests {
    public sealed class WindowTests : PluginSession {
        [Fact]
        public void LoadsOnlyInTheGameItIsMadeFor() {
            Assert.Single(host.Plugins);
            // The same assembly, loaded by a host for another game, produces no plug-in.
            GameHost otherGame = new GameHost("OtherGame");
            otherGame.Load(typeof(Plugin).Assembly);
            Assert.Empty(otherGame.Plugins);
        }

        [Fact]
        public void F7OpensTheWindowCentredAndClosesIt() {
            Assert.Contains("window: open at (620, 240), 680x600", Run(OpenOrClose));
            Assert.Contains("window: closed", Run(OpenOrClose));
        }

        [Fact]
        public void EscapeAndTheCloseButtonCloseTheWindowAndTurnTheToolOff() {
            // MoveSingle turns the tool on first, so ToolActive being false after reopening shows
            // that closing switched it off.
            Assert.Contains("window: closed", Run(OpenOrClose, MoveSingleButton, "key Escape"));
            Run(OpenOrClose);
            Assert.False(Plugin.ToolActive);
            // The window's right edge is at 620 + 680 = 1300, so this click is 39 px left of that
            // edge and 20 px below the top.
            Assert.Contains("window: closed", Run(MoveSingleButton, "click 1261 260"));
            Run(OpenOrClose);
            Assert.False(Plugin.ToolActive);
        }

        [Fact]
        public void AToolButtonTurnsItsToolOnAndClickedAgainOff() {
            Assert.Contains("Status: Click a vein, then click where it should go.", Run(OpenOrClose, MoveSingleButton));
            Assert.True(Plugin.ToolActive);
            Assert.Contains("Status: Ready.", Run(MoveSingleButton));
            Assert.False(Plugin.ToolActive);
        }

        [Fact]
        public void AResourceCellSelectsAndClearsItsResource() {
            Assert.Contains("Selected: Iron", Run(OpenOrClose, IronCell));
            Assert.Contains("Selected: None", Run(IronCell));
        }

        [Fact]
        public void TheSplitCountSliderGivesAWholeCount() {
            // 30% along the slider is 22.3.
            Assert.Contains("Split count | 22 |", Run(OpenOrClose, "click 672.6 743"));
        }

        [Fact]
        public void DraggingPastTheScreenEdgeKeepsTheWindowOnScreen() {
            // From (620, 240), a drag of (-500, 2000) stops at x 0 and at y 480, where 480 + 600 =
            // 1080. The second drag starts inside the moved window and stops at x 1240, which is
            // 1920 - 680.
            Assert.Contains("window: open at (0, 480)", Run(OpenOrClose, "drag 700 260 -500 2000"));
            Assert.Contains("window: open at (1240, 0)", Run("drag 20 500 5000 -900"));
        }
    }
}
