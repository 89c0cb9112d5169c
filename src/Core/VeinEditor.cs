namespace PlanetaryResourceArchitect.Core {
    /// <summary>
    /// Holds the state that the window binds and runs the active tool on the local planet.
    /// </summary>
    internal sealed class VeinEditor {
        /// <summary>
        /// What the status bar says when a tool turns on, indexed by EditorTool.
        /// </summary>
        private static readonly string[] ToolHints = {
            "Ready.",
            "Click the planet to add a vein of the selected resource.",
            "Click a vein, then click where it should go.",
            "Click a vein of a group, then click where the group should go.",
            "Click where every vein of the selected resource should go.",
            "Click a vein to split its group.",
            "Click a vein of the group to merge, then a vein of the group it joins.",
            "Click a vein to remove it."
        };

        /// <summary>
        /// The vein that a two-click tool picked first, or 0.
        /// </summary>
        private int pickedVein;

        internal EditorTool Tool { get; private set; }
        internal EVeinType SelectedType { get; private set; }
        internal int VeinAmount { get; set; } = 1000000;
        internal float OilRatePerSecond { get; set; } = 1f;
        internal int SplitCount { get; set; } = 2;
        internal string Status { get; private set; } = ToolHints[0];

        internal void ToggleResource(EVeinType type) {
            SelectedType = SelectedType == type ? EVeinType.None : type;
        }

        internal void ClearSelection() {
            SelectedType = EVeinType.None;
            pickedVein = 0;
        }

        internal void ActivateTool(EditorTool tool) {
            Tool = tool;
            pickedVein = 0;
            Status = ToolHints[(int)tool];
        }

        internal void DisableTool(bool clearSelection) {
            ActivateTool(EditorTool.None);
            if (clearSelection) ClearSelection();
        }

        internal void Tick(bool mouseOverWindow) {
        }
    }
}
