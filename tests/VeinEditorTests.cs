/*
 * Drives the editing tools by clicking a tool button, then a resource cell, then points on the
 * planet, and reads back the printed vein lines, group lines and status line. The tool buttons
 * form a column at x 700, 35 px apart: Add at 337, MoveSingle at 372 in the base class, and Remove
 * at 547. Veins are numbered from 1 and groups from 0.
 */
using System.Linq;
using Xunit;

namespace PlanetaryResourceArchitect.Tests {
    public sealed class VeinEditorTests : PluginSession {
        private const string AddButton = "click 700 337";
        private const string MoveGroupButton = "click 700 407";
        private const string MoveTypeButton = "click 700 442";
        private const string SplitButton = "click 700 477";
        private const string MergeButton = "click 700 512";
        private const string RemoveButton = "click 700 547";
        /// <summary>
        /// Copper shares Iron's row, 228 px to the right.
        /// </summary>
        private const string CopperCell = "click 1178 360";
        // Points on the planet, left and right of the window: A and B are 4 m apart, C is far.
        private const string A = "click 1400 540";
        private const string B = "click 1400 550";
        private const string C = "click 500 540";

        // Leaves the Add tool on and Iron selected.
        private string AddIron(params string[] points) {
            // OpenOrClose toggles the window, so this helper must run while the window is closed,
            // which is the state of a new session.
            Run(OpenOrClose, AddButton, IronCell);
            // Only what the last point click printed is returned.
            return Run(points);
        }

        private static string Planet(string shown) {
            // Only vein and group lines are kept, so status and window lines don't affect the
            // before and after comparisons.
            return string.Join("\n", shown.Split('\n').Where(line => line.StartsWith("vein") || line.StartsWith("group")));
        }

        [Fact]
        public void AddJoinsANearbyGroupOfItsTypeOrStartsOne() {
            // A and B are close, so B joins A's group 0, while the far point C starts group 1.
            string shown = AddIron(A, B, C);
            Assert.Contains("vein 1: Iron 1000000 at (176, 0, -95) in group 0", shown);
            Assert.Contains("group 0: Iron, 2 veins, 2000000", shown);
            Assert.Contains("group 1: Iron, 1 veins, 1000000", shown);
        }

        [Fact]
        public void AnAmountPresetSetsTheAmountOfAddedVeins() {
            Assert.Contains("vein 1: Iron 500 at", AddIron("click 660 685", A));
        }

        [Fact]
        public void AnOilVeinTakesTheRateRoundedToOneDecimal() {
            // 6.8 px along the slider is 2.49/s, stored as 2.5/s: 62500 at 4E-05/s a unit.
            string shown = Run(OpenOrClose, AddButton, "click 950 561", "click 636.8 682", A);
            Assert.Contains("vein 1: Oil 62500 at", shown);
            Assert.Contains("Status: Added Crude Oil vein (62500)", shown);
        }

        [Fact]
        public void MoveSingleMovesThePickedVeinWithinItsGroup() {
            AddIron(A, B);
            // The first click picks vein 2 at B and the second places it at C, where it stays in
            // group 0 even though it is now far from A.
            string shown = Run(MoveSingleButton, B, C);
            Assert.Contains("vein 2: Iron 1000000 at (-184, 0, -78) in group 0", shown);
            Assert.Contains("group 0: Iron, 2 veins", shown);
            Assert.Contains("Status: Moved Iron vein", shown);
        }

        [Fact]
        public void MoveGroupMovesTheGroupsCentreToThePoint() {
            AddIron(A, B);
            // A is at (176, 0, -95) and B at (176, -4, -95), so their centre is (176, -2, -95).
            // With the centre placed at C, (-184, 0, -78), each vein keeps its 2 m offset in y.
            string shown = Run(MoveGroupButton, A, C);
            Assert.Contains("vein 1: Iron 1000000 at (-184, 2, -78) in group 0", shown);
            Assert.Contains("vein 2: Iron 1000000 at (-184, -2, -78) in group 0", shown);
            Assert.Contains("Status: Moved 2 Iron veins", shown);
        }

        [Fact]
        public void MoveTypeMovesEveryVeinOfTheTypeIntoOneGroup() {
            AddIron(A, C);
            // Copper is added as vein 3 in group 2 before Iron is reselected, so moving the Iron
            // type must leave it alone. Group 2 keeps its number after group 1 empties.
            string shown = Run(CopperCell, "click 1400 700", IronCell, MoveTypeButton, "click 1350 400");
            Assert.Contains("vein 2: Iron 1000000 at (156, 56, -112) in group 0", shown);
            Assert.Contains("group 0: Iron, 2 veins, 2000000", shown);
            Assert.Contains("vein 3: Copper 1000000 at (176, -64, -70) in group 2", shown);
            Assert.DoesNotContain("group 1:", shown);
        }

        [Fact]
        public void SplitGroupPutsConsecutiveVeinsIntoEvenParts() {
            // The third point lies between A and B, so vein 3 sits at y -2. Vein 2 still shares a
            // group with vein 1, which shows that parts follow vein order, not position.
            AddIron(A, B, "click 1400 545");
            string shown = Run(SplitButton, A);
            Assert.Contains("vein 2: Iron 1000000 at (176, -4, -95) in group 0", shown);
            Assert.Contains("vein 3: Iron 1000000 at (176, -2, -95) in group 1", shown);
            Assert.Contains("group 0: Iron, 2 veins", shown);
            Assert.Contains("Status: Split 3 Iron veins into 2 groups", shown);
        }

        [Fact]
        public void MergeGroupsMovesTheFirstGroupsVeinsIntoTheSecond() {
            AddIron(A, C);
            // The group clicked first, A's, empties into C's group, and vein 1 keeps its place.
            string shown = Run(MergeButton, A, C);
            Assert.Contains("vein 1: Iron 1000000 at (176, 0, -95) in group 1", shown);
            Assert.Contains("group 1: Iron, 2 veins, 2000000", shown);
            Assert.DoesNotContain("group 0:", shown);
        }

        [Fact]
        public void RemoveRemovesTheVeinUnderTheCursor() {
            AddIron(A, C);
            // One pixel off A still picks vein 1.
            string shown = Run(RemoveButton, "click 1401 541");
            Assert.DoesNotContain("vein 1:", shown);
            Assert.Contains("Status: Removed Iron vein", shown);
        }

        [Fact]
        public void AClickThatNeedsWhatIsNotThereSaysSoAndChangesNothing() {
            Assert.Contains("Status: Select a resource first.", Run(OpenOrClose, AddButton, A));
            Assert.Contains("Status: Click on the planet.", Run(IronCell, "click 100 100"));
            Assert.Contains("Status: There is no vein there.", Run(RemoveButton, A));
            // A plain move gives a fresh printout without clicking anything.
            Assert.Equal("", Planet(Run("move 0 0")));
        }

        [Fact]
        public void MergeOfAnotherTypeAndSplitOfOneVeinSayWhyAndChangeNothing() {
            // Iron is at A and Copper at C, so the merge crosses resource types.
            string before = Planet(AddIron(A, CopperCell, C));
            Assert.Contains("Status: Only groups of the same resource merge.", Run(MergeButton, A, C));
            // A's group holds only one vein.
            Assert.Contains("Status: There is nothing to split.", Run(SplitButton, A));
            Assert.Equal(before, Planet(Run("move 0 0")));
        }
    }
}
